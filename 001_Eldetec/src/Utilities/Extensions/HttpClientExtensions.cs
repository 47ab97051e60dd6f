using System.Net;
using System.Net.Http;
using Eldetec.Models.Response;
using Eldetec.Utilities.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Eldetec.Utilities.Extensions;

public static class HttpClientExtensions
{
    /// <summary>
    /// Sends the request and reads the body into Data with Newtonsoft; an empty body leaves Data
    /// at its default. Failures throw: 401 UnauthorizedExeption, 404 NotFoundException, other
    /// error statuses ServerException with the server's message, a body that does not fit T
    /// DataContractException, a time-out RequestTimeoutException, no connection NetworkException.
    /// </summary>
    public static async Task<BaseResponse<T>> RequestAsync<T>(this HttpClient client, HttpRequestMessage request, CancellationToken token)
    {
        HttpResponseMessage? response = null;
        try
        {
            response = await client.SendAsync(request, token);
            var body = await response.Content.ReadAsStringAsync(token);

            try
            {
                response.EnsureSuccessStatusCode();
            }
            catch (HttpRequestException e)
            {
                throw response.StatusCode switch
                {
                    HttpStatusCode.Unauthorized => new UnauthorizedExeption(request, response, e),
                    HttpStatusCode.NotFound => new NotFoundException(request, response, e),
                    _ => new ServerException(request, response, e, GetServerMessage(body) ?? e.Message)
                };
            }

            T data = default;
            if (!string.IsNullOrWhiteSpace(body))
            {
                try
                {
                    data = JsonConvert.DeserializeObject<T>(body);
                }
                catch (JsonException e)
                {
                    throw new DataContractException(request, response, e);
                }
            }

            return new BaseResponse<T>
            {
                StatusCode = response.StatusCode,
                Message = response.ReasonPhrase,
                ResponseHeaders = response.Headers,
                Data = data
            };
        }
        catch (TaskCanceledException e) when (!token.IsCancellationRequested)
        {
            throw new RequestTimeoutException(request, response, e);
        }
        catch (HttpRequestException e) when (e.StatusCode is null)
        {
            throw new NetworkException(request, response, e, e.Message);
        }
    }

    /// <summary>
    /// A "message" or "error_description" field of a JSON object, a JSON string, or plain text.
    /// </summary>
    private static string? GetServerMessage(string body)
    {
        if (string.IsNullOrWhiteSpace(body))
            return null;

        try
        {
            var token = JToken.Parse(body);
            if (token is JObject json)
                return (json.GetValue("message", StringComparison.OrdinalIgnoreCase)
                    ?? json.GetValue("error_description", StringComparison.OrdinalIgnoreCase))?.ToString();

            return token.Type == JTokenType.String ? token.ToString() : null;
        }
        catch (JsonException)
        {
            return body;
        }
    }
}
