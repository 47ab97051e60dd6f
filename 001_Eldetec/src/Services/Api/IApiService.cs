/*
 * Declares one generic entry point for HTTP calls. Callers pass the method, the URI and an
 * optional body, and get the result wrapped in BaseResponse<T>.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Eldetec.Models.Data;
using Eldetec.Models.Response;

namespace Eldetec.Services.Api
{
    public interface IApiService
    {
        /// <summary>
        /// The auth header is on by default. The password grant, extra headers and form-URL
        /// encoding are opt-in, and the token lets callers cancel the request.
        /// </summary>
        public Task<BaseResponse<T>> PrepareAndSendRequest<T>(
         HttpMethod httpMethod,
         Uri uri,
         object requestBody = null,
         bool addAuthHeader = true,
         bool addPasswordGrant = false,
         List<KeyValuePair<string, string>> headers = null,
         bool isFormUrlEncoded = false,
         CancellationToken token = default);
    }
}
