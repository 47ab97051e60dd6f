/*
 * Server-side HTTP failure that wraps an HttpRequestException. The first constructor gives the
 * base a null message, and the second passes the caller's message. ApiErrorResponseMessage and
 * Content can be set only inside this class.
 */
using System.Net.Http;

namespace Eldetec.Utilities.Exceptions;

public class ServerException : ServiceAccessException
{
    public string? ApiErrorResponseMessage { get; private set; }
    public string? Content { get; private set; }

    public ServerException(HttpRequestMessage request, HttpResponseMessage? response, HttpRequestException e)
        : base(request, response, e, null)
    { }

    public ServerException(HttpRequestMessage request, HttpResponseMessage? response, HttpRequestException e, string message) :
        base(request, response, e, message)
    { }
}
