/*
 * Wraps the backend's Sms endpoints: requesting a code for a phone number, redeeming that code,
 * checking a phone number, and posting a gift subscription. Each method starts from the configured
 * base URL, appends path segments and query parameters, and sends the request through IApiService.
 * It then reads the result from the Data of the response. Only the gift call catches exceptions;
 * on failure it records the attempt in the cache under "GiftLogs" and returns an error response.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Eldetec.Models.Configuration;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using Eldetec.Services.Api;
using Eldetec.Services.Cache;
using Eldetec.Utilities.Extensions;
using Eldetec.Utilities.Helpers;

namespace Eldetec.Services.Sms
{
    public class SmsService : ISmsService
    {
        private const string Sms = "Sms";
        private const string Validate = "validate";
        private const string Gift = "gift";
        private const string Subscription = "subscription";
        /// <summary>
        /// Serves both as a path segment and as the query key, so the redeem request goes to
        /// Sms/code/redeem with a code query parameter.
        /// </summary>
        private const string Code = "code";
        private const string Redeem = "redeem";

        private readonly AppConfig _appConfig;
        private readonly IApiService _api;
        private readonly ICacheService _cache;

        public SmsService(AppConfig appConfig, IApiService api, ICacheService cache)
        {
            _appConfig = appConfig;
            _api = api;
            _cache = cache;
        }

        /// <summary>
        /// Returns false when the API service yields no response object, so a missing response
        /// reads the same as a rejected code.
        /// </summary>
        public async Task<bool> VerifyCodeFromPhone(string code)
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Sms);
            builder.AppendUrlSegment(Code);
            builder.AppendUrlSegment(Redeem);
            builder.AppendQueryParameter(Code, code);

            var response =
                await _api.PrepareAndSendRequest<bool>(HttpMethod.Get, new Uri(builder.ToString()), null);
            return response?.Data ?? false;
        }

        public async Task<BaseResponse> GetCodeByPhone(string phoneNumber)
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Sms);
            builder.AppendUrlSegment(Code);
            builder.AppendQueryParameter("phoneNumber", phoneNumber);

            var response =
                await _api.PrepareAndSendRequest<HttpStatusCode>(HttpMethod.Get,
                    new Uri(builder.ToString()), null);
            // The status code sent back by the server is wrapped in a BaseResponse; with no
            // response object the result becomes InternalServerError.
            return new BaseResponse(response?.Data ?? HttpStatusCode.InternalServerError);
        }

        public async Task<NumberValidateResponse> ValidatePhoneNumberAsync(string phoneNumber)
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Sms);
            builder.AppendUrlSegment(Validate);
            builder.AppendQueryParameter("phoneNumber", phoneNumber);

            var response =
                await _api.PrepareAndSendRequest<NumberValidateResponse>(HttpMethod.Get,
                    new Uri(builder.ToString()),
                    null);

            // May return null: there is no fallback object here, unlike the other calls in this
            // class.
            return response?.Data;
        }

        public async Task<BaseResponse> SendGiftSubscriptionAsync(GiftSubscriptionRequest request)
        {
            try
            {
                var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

                builder.AppendUrlSegment(Sms);
                builder.AppendUrlSegment(Gift);
                builder.AppendUrlSegment(Subscription);

                var response =
                    await _api.PrepareAndSendRequest<BaseResponse>(HttpMethod.Post, uri: new Uri(builder.ToString()),
                        requestBody: request);
                return response?.Data;
            }
            catch (Exception ex)
            {
                // The failed request is appended to the cached gift list, starting a fresh list
                // when none is cached; the user id is null when no profile is cached.
                var userProfile = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
                var gifts = await _cache.GetObjectAsync<List<GiftLog>>("GiftLogs") ?? [];
                gifts.Add(new GiftLog(userProfile?.UserId, request));
                await _cache.InsertObjectAsync("GiftLogs", gifts);

                return BaseResponse.Error(ExceptionHelper.GetReadableErrorMessage(ex));
            }
        }
    }
}
