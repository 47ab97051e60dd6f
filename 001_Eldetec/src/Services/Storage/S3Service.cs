/*
 * Gets presigned upload URLs from the backend and uploads JPEG bytes to one of them.
 * GetPreSignedUrlAsync asks for a batch of URLs through IApiService, and UploadFileAsync then PUTs
 * the image straight to a returned URL with its own HttpClient instead of IApiService.
 */
using Eldetec.Models.Configuration;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using Eldetec.Services.Api;
using Eldetec.Utilities.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Eldetec.Services.Storage
{
    public class S3Service : IS3Service
    {
        private const string Presigned = "presigned";
        private const string GetUrl = "geturl";

        private readonly AppConfig _appConfig;
        private readonly IApiService _api;

        public S3Service(AppConfig appConfig, IApiService api)
        {
            _appConfig = appConfig;
            _api = api;
        }

        public async Task<IList<PreSignedUrlModelResponse>> GetPreSignedUrlAsync(int count)
        {
            var requestId = Guid.NewGuid().ToString();
            // Deferred query: each request gets a fresh GUID title and all share one RequestId, so
            // for count 3 the body holds three distinct titles and one id. A negative count throws
            // from Enumerable.Range.
            var preSignedRequests = Enumerable.Range(0, count).Select(i => new PreSignedUrlRequest()
            {
                Title = Guid.NewGuid().ToString(),
                ContentType = "image/jpeg",
                RequestId = requestId
            });

            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
            builder.AppendUrlSegment(Presigned);
            builder.AppendUrlSegment(GetUrl);
            var response = await _api.PrepareAndSendRequest<IList<PreSignedUrlModelResponse>>(HttpMethod.Post,
                new Uri(builder.ToString()), preSignedRequests);
            return response?.Data ?? [];
        }

        public async Task UploadFileAsync(string uploadUrl, byte[] bytes)
        {
            using var stream = new MemoryStream(bytes);
            using var content = new StreamContent(stream);
            using var httpClient = new HttpClient();
            // The content type matches the image/jpeg asked for when the URL was requested.
            content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
            using var response = await httpClient.PutAsync(uploadUrl, content);
            // Throws HttpRequestException for any non-success status, so callers see a failed
            // upload as an exception.
            response.EnsureSuccessStatusCode();
        }
    }
}
