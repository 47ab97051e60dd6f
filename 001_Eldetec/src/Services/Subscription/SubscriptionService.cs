/*
 * Checks, updates and redeems offers on the user's app subscription through the backend. The
 * active flag is cached under "SubscriptionStatus" with a one-hour expiry.
 * UpdateAppSubscriptionDetails removes that entry after a successful update, so the next
 * IsAppSubscriptionActive call asks the server again. Each method catches exceptions and falls
 * back to a cached or default value, or to the exception's message.
 */
using Microsoft.Maui.Devices;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Eldetec.Models.Configuration;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Services.Api;
using Eldetec.Services.Cache;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;

namespace Eldetec.Services.Subscription
{
    public class SubscriptionService : ISubscriptionService
    {
        private const string Subscription = "subscription";
        private const string Status = "status";
        private const string V2 = "v2";
        private const string ApplyOffer = "applyoffer";

        public const string Code = "code";

        private readonly IApiService _api;
        private readonly ICacheService _cache;
        private readonly AppConfig _appConfig;
        private readonly IDeviceInfo _deviceInfo;

        public SubscriptionService(IApiService api, ICacheService cache, AppConfig appConfig,
            IDeviceInfo deviceInfo)
        {
            _api = api;
            _cache = cache;
            _appConfig = appConfig;
            _deviceInfo = deviceInfo;
        }

        public async Task<bool> IsAppSubscriptionActive()
        {
            try
            {
                var cacheExists = await _cache.CheckIfCacheExists("SubscriptionStatus");

                // While the entry is present the server is not called, and the cached value may be
                // the false written after an earlier failure.
                if (cacheExists) return await _cache.GetObjectAsync<bool>("SubscriptionStatus");

                var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

                builder.AppendUrlSegment(Subscription);
                builder.AppendUrlSegment(Status);
                builder.AppendUrlSegment(V2);

                var response =
                    await _api.PrepareAndSendRequest<bool>(HttpMethod.Get, new Uri(builder.ToString()), null);

                await _cache.InsertObjectAsync("SubscriptionStatus", response?.Data ?? false,
                    DateTimeOffset.UtcNow.AddHours(1));

                return response?.Data ?? false;
            }
            catch
            {
                // A failure is cached too: an exception caches false for an hour, so later checks
                // in that hour return false without another request.
                await _cache.InsertObjectAsync("SubscriptionStatus", false,
                    DateTimeOffset.UtcNow.AddHours(1));

                return false;
            }
        }

        public async Task<EldetecUserModel> UpdateAppSubscriptionDetails(AppSubscriptionRequest request)
        {
            try
            {
                var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

                builder.AppendUrlSegment(Subscription);

                // Any platform other than iOS, such as Android, is reported as Google Play.
                request.AppStore = _deviceInfo.Platform == DevicePlatform.iOS ? AppStore.AppleAppStore : AppStore.GooglePlayStore;

                var response =
                    await _api.PrepareAndSendRequest<EldetecUserModel>(HttpMethod.Put, new Uri(builder.ToString()),
                        request);

                // The cached status is dropped, so the next check asks the server what the
                // update left active.
                await _cache.InvalidateAsync<bool>("SubscriptionStatus");

                return response?.Data;
            }
            catch
            {
                // On failure the cached profile is returned instead (null when none is cached),
                // and the cached status stays in place because the invalidation is skipped.
                return await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
            }
        }

        public async Task<string> RedeemOffer(string offerCode, string influencerCode = null)
        {
            try
            {
                var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

                builder.AppendUrlSegment(Subscription);
                builder.AppendUrlSegment(ApplyOffer);

                builder.AppendQueryParameter("offerCode", offerCode);

                // The influencer code is sent only when non-empty; otherwise the URL carries just
                // offerCode.
                if (!string.IsNullOrEmpty(influencerCode))
                {
                    builder.AppendQueryParameter("influencerCode", influencerCode);
                }

                var response =
                    await _api.PrepareAndSendRequest<string>(HttpMethod.Post, new Uri(builder.ToString()), null);

                return response.Data;
            }
            catch (Exception e)
            {
                // The caller gets the exception text through the same string return as the
                // server's reply, so it cannot tell the two apart by type.
                return e.Message;
            }
        }
    }
}
