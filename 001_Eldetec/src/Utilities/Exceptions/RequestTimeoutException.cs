/*
 * Timeout for an HTTP exchange. It accepts any inner exception and always uses the message
 * "Request Timeout".
 */
using System;
using System.Net.Http;

namespace Eldetec.Utilities.Exceptions;

public class RequestTimeoutException : ServiceAccessException
{
    public RequestTimeoutException(HttpRequestMessage request, HttpResponseMessage? response, Exception e) :
        base(request, response, e, "Request Timeout")
    { }
}
