/*
 * Defines the common result shape for HTTP calls: a status code, a message, the raw headers and
 * content, and a success flag computed from the status. The generic subclass adds a typed Data
 * payload on top of these fields. The static Error helpers build a failed result without any HTTP
 * exchange taking place.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Eldetec.Resources.Strings;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http.Headers;

namespace Eldetec.Models.Response
{
    public class BaseResponse
    {
        public string Message { get; set; }

        public HttpStatusCode StatusCode { get; set; }

        public HttpResponseHeaders ResponseHeaders { get; set; }

        public HttpContent Content { get; set; }

        /// <summary>
        /// Computed, not stored, and left out of JSON. 204 gives true and 500 gives false; a
        /// default-constructed instance has status 0 and gives false.
        /// </summary>
        [JsonIgnore]
        public bool IsSuccess => (int)StatusCode is >= 200 and <= 299;

        public BaseResponse()
        {
        }

        /// <summary>
        /// Leaves Message as an empty string, whereas the parameterless constructor leaves it null.
        /// </summary>
        public BaseResponse(HttpStatusCode statusCode)
            : this(statusCode, string.Empty)
        {
        }

        public BaseResponse(HttpStatusCode statusCode, string message)
        {
            StatusCode = statusCode;
            Message = message;
        }

        public static BaseResponse Error() => Error(Strings.DefaultErrorMessage);

        /// <summary>
        /// Always uses status 500, so IsSuccess on the result is false.
        /// </summary>
        public static BaseResponse Error(string message) => new(HttpStatusCode.InternalServerError, message);
    }

    public class BaseResponse<T> : BaseResponse
    {
        public T Data { get; set; }
    }
}
