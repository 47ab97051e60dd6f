/*
 * Fetches readings under the backend's weather path: self-care check-ins, mood, sky, daily
 * summaries and moon-phase notifications. The "current" and "daily" calls take an optional date
 * and return a freshly built model when no data comes back, letting exceptions reach the caller.
 * The "notifications" calls take no date. They catch every exception, print its message to the
 * console and return an empty result. All requests are GETs built from the configured base URL and
 * sent through IApiService.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;
using Eldetec.Models.Configuration;
using Eldetec.Models.Response;
using Eldetec.Services.Api;
using Eldetec.Utilities.Extensions;

namespace Eldetec.Services.Weather
{
    public class WeatherService : IWeatherService
    {
        private const string Weather = "weather";
        private const string Daily = "daily";
        private const string Current = "current";
        private const string Sky = "sky";
        private const string Mood = "mood";
        private const string Selfcare = "selfcare";
        private const string Notifications = "notifications";
        private const string MoonPhase = "moonphase";
        /// <summary>
        /// Used as the query key by every dated call, so the parameter is named date on all of
        /// them.
        /// </summary>
        private const string Date = "date";

        private readonly AppConfig _appConfig;
        private readonly IApiService _api;

        public WeatherService(AppConfig appConfig, IApiService api)
        {
            _appConfig = appConfig;
            _api = api;
        }

        public async Task<WeatherNotificationModel<SelfCareCheckinModel>> GetCurrentSelfCareCheckinInformation(DateTime? date = null)
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            // The path is weather/current/selfcare; the notification variant below swaps current
            // for notifications.
            builder.AppendUrlSegment(Weather);
            builder.AppendUrlSegment(Current);
            builder.AppendUrlSegment(Selfcare);

            // The date query parameter is sent only when a date is given; without it the backend
            // chooses the date. The value uses DateTime.ToString() with the invariant culture, so its
            // text does not depend on the device's current culture.
            if (date != null)
            {
                builder.AppendQueryParameter(Date, date.Value.ToString(CultureInfo.InvariantCulture));
            }

            var response = await _api.PrepareAndSendRequest<WeatherNotificationModel<SelfCareCheckinModel>>(HttpMethod.Get,
                new Uri(builder.ToString()), null);
            // A null response or null Data yields a new model, whose contents are whatever its own
            // defaults set.
            return response?.Data ?? new WeatherNotificationModel<SelfCareCheckinModel>();
        }

        public async Task<WeatherNotificationModel<SelfCareCheckinModel>> GetCurrentSelfCareCheckinNotifications()
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Weather);
            builder.AppendUrlSegment(Notifications);
            builder.AppendUrlSegment(Selfcare);

            // Assigned in both branches before the single return.
            WeatherNotificationModel<SelfCareCheckinModel> response;

            try
            {
                var serviceResponse = await _api.PrepareAndSendRequest<WeatherNotificationModel<SelfCareCheckinModel>>(
                    HttpMethod.Get, new Uri(builder.ToString()), null);

                response = serviceResponse?.Data ?? new WeatherNotificationModel<SelfCareCheckinModel>();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // The catch path sets Data to an empty collection explicitly, while the
                // null-response path above relies on the model's default Data.
                response = new WeatherNotificationModel<SelfCareCheckinModel>() { Data = [] };
            }

            return response;
        }

        /// <summary>
        /// Mirrors the self-care check-in call on the weather/current/mood path, including the
        /// optional invariant-culture date.
        /// </summary>
        public async Task<WeatherNotificationModel<CurrentMoodModel>> GetCurrentMoodInformation(DateTime? date = null)
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Weather);
            builder.AppendUrlSegment(Current);
            builder.AppendUrlSegment(Mood);

            if (date != null)
            {
                builder.AppendQueryParameter(Date, date.Value.ToString(CultureInfo.InvariantCulture));
            }

            var response = await _api.PrepareAndSendRequest<WeatherNotificationModel<CurrentMoodModel>>(HttpMethod.Get,
                new Uri(builder.ToString()), null);
            return response?.Data ?? new WeatherNotificationModel<CurrentMoodModel>();
        }

        /// <summary>
        /// Same shape as the self-care notification call: exceptions are printed and replaced by a
        /// model whose Data is empty.
        /// </summary>
        public async Task<WeatherNotificationModel<CurrentMoodModel>> GetCurrentMoodNotifications()
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Weather);
            builder.AppendUrlSegment(Notifications);
            builder.AppendUrlSegment(Mood);

            WeatherNotificationModel<CurrentMoodModel> response;

            try
            {
                var serviceResponse =
                    await _api.PrepareAndSendRequest<WeatherNotificationModel<CurrentMoodModel>>(HttpMethod.Get,
                        new Uri(builder.ToString()), null);

                response = serviceResponse?.Data ?? new WeatherNotificationModel<CurrentMoodModel>();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                // Keeps the catch result in the same form as the self-care notifications, so on
                // this path callers can iterate Data without a null check.
                response = new WeatherNotificationModel<CurrentMoodModel>() { Data = [] };
            }

            return response;
        }

        /// <summary>
        /// Builds weather/current/sky and, like the calls above, returns a new model when no data
        /// arrives; exceptions are not caught here.
        /// </summary>
        public async Task<WeatherNotificationModel<CurrentSkyModel>> GetCurrentSkyInformation(DateTime? date = null)
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Weather);
            builder.AppendUrlSegment(Current);
            builder.AppendUrlSegment(Sky);

            if (date != null)
            {
                builder.AppendQueryParameter(Date, date.Value.ToString(CultureInfo.InvariantCulture));
            }

            var response = await _api.PrepareAndSendRequest<WeatherNotificationModel<CurrentSkyModel>>(HttpMethod.Get,
                new Uri(builder.ToString()), null);
            return response?.Data ?? new WeatherNotificationModel<CurrentSkyModel>();
        }

        /// <summary>
        /// Returns a DailyResponse from weather/daily; unlike the current calls, the result is not
        /// wrapped in WeatherNotificationModel.
        /// </summary>
        public async Task<DailyResponse> GetDailyInformation(DateTime? date = null)
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Weather);
            builder.AppendUrlSegment(Daily);

            if (date != null)
            {
                builder.AppendQueryParameter(Date, date.Value.ToString(CultureInfo.InvariantCulture));
            }

            var response =
                await _api.PrepareAndSendRequest<DailyResponse>(HttpMethod.Get, new Uri(builder.ToString()), null);
            return response?.Data ?? new DailyResponse();
        }
        /// <summary>
        /// Returns a plain list rather than a WeatherNotificationModel, so both the null-data and
        /// the failure paths give an empty list.
        /// </summary>
        public async Task<List<CurrentMoonPhase>> GetCurrentMoonPhaseNotifications()
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Weather);
            builder.AppendUrlSegment(Notifications);
            builder.AppendUrlSegment(MoonPhase);

            List<CurrentMoonPhase> response;

            try
            {
                var serviceResponse =
                    await _api.PrepareAndSendRequest<List<CurrentMoonPhase>>(HttpMethod.Get,
                        new Uri(builder.ToString()), null);

                response = serviceResponse?.Data ?? [];
            }
            catch (Exception e)
            {
                // The error is only printed, so the caller cannot tell a failed request from an
                // empty set of moon-phase notifications.
                Console.WriteLine(e.Message);
                response = [];
            }

            return response;
        }
    }
}
