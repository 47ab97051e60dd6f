/*
 * Wraps an HttpRequestException for a missing resource. Its message is "Not Found Uri:" followed
 * by the request URI.
 */
using System;
using System.Net.Http;

namespace Eldetec.Utilities.Exceptions;

public class NotFoundException : ServiceAccessException
{
    public NotFoundException(HttpRequestMessage request, HttpResponseMessage? response, HttpRequestException e) : 
        base(request, response, e, $"Not Found Uri:{request.RequestUri}")
    { }
}
