using System;
using System.Net;
using System.Net.Http;

namespace Eldetec.Utilities.Exceptions;

/// <summary>
/// Base of the transport failures: keeps the request, the response if one came back, and its
/// status code. Without a message of its own it takes the cause's message.
/// </summary>
public class ServiceAccessException : Exception
{
    public HttpRequestMessage? Request { get; }
    public HttpResponseMessage? Response { get; }
    public HttpStatusCode? StatusCode => Response?.StatusCode;

    public ServiceAccessException()
    { }

    public ServiceAccessException(HttpRequestMessage request, HttpResponseMessage? response, Exception e, string? message)
        : base(message ?? e?.Message, e)
    {
        Request = request;
        Response = response;
    }
}
