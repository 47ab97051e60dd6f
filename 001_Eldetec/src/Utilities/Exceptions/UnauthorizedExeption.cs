/*
 * Authorization failure that wraps an HttpRequestException. It passes the request, response and
 * cause to the base with a null message.
 */
using System.Net.Http;

namespace Eldetec.Utilities.Exceptions;

public class UnauthorizedExeption : ServiceAccessException
{
    public UnauthorizedExeption(HttpRequestMessage request, HttpResponseMessage? response,  HttpRequestException e) :
        base(request, response, e, null)
    { }
}
