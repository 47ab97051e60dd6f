/*
 * Network failure for an HTTP exchange. One constructor passes the request, response, cause and
 * message to the base; the other takes nothing.
 */
using System;
using System.Net.Http;

namespace Eldetec.Utilities.Exceptions;

public class NetworkException : ServiceAccessException
{
    public NetworkException(HttpRequestMessage request, HttpResponseMessage? response, Exception e, string message) : base(request, response, e, message)
    {
    }

    public NetworkException()
    { }
}
