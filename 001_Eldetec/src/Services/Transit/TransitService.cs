/*
 * Reads astrological transit data from the backend's Transits endpoints: transits for a day,
 * reminders, reminders for notifications, reminders related to a pair of planets, and natal
 * aspects. Every method builds its URL from the configured base URL and sends it through
 * IApiService. When no data comes back, each returns an empty list or a new TransitsResponse. Only
 * the notification reminder call catches exceptions; the others let them reach the caller.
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

namespace Eldetec.Services.Transit
{
    public class TransitService : ITransitService
    {
        private const string Transits = "Transits";
        private const string Reminders = "reminders";
        private const string Notifications = "notifications";
        private const string RelatedReminders = "relatedReminders";
        private const string Natal = "natal";

        private const string TransitDate = "transitDate";
        private const string NatalPlanet = "natalPlanet";
        private const string TransitingPlanet = "transitingPlanet";

        private readonly AppConfig _appConfig;
        private readonly IApiService _api;

        public TransitService(AppConfig appConfig, IApiService api)
        {
            _appConfig = appConfig;
            _api = api;
        }

        public async Task<TransitsResponse> GetTransits(DateTime? transitDate = null)
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Transits);

            // Like the weather calls, the transit date is added only when supplied and is
            // formatted with the invariant culture.
            if (transitDate.HasValue)
            {
                builder.AppendQueryParameter(TransitDate, transitDate.Value.ToString(CultureInfo.InvariantCulture));
            }

            var response =
                await _api.PrepareAndSendRequest<TransitsResponse>(HttpMethod.Get, builder.Uri, null);
            // With no data an empty TransitsResponse is returned rather than null, so callers need
            // no null check on that path.
            return response?.Data ?? new TransitsResponse();
        }

        /// <summary>
        /// Same date handling as GetTransits but against the Transits/reminders path, returning an
        /// empty list when no data arrives.
        /// </summary>
        public async Task<List<TransitReminderResponse>> GetTransitsReminders(DateTime? transitDate = null)
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Transits);
            builder.AppendUrlSegment(Reminders);

            if (transitDate.HasValue)
            {
                builder.AppendQueryParameter(TransitDate, transitDate.Value.ToString(CultureInfo.InvariantCulture));
            }

            var response =
                await _api.PrepareAndSendRequest<List<TransitReminderResponse>>(HttpMethod.Get, builder.Uri,
                    null);

            return response?.Data ?? [];
        }

        public async Task<List<TransitReminderResponse>> GetTransitsRemindersForNotifications()
        {
            // Declared outside the try so both the success and catch paths assign it before the
            // single return.
            List<TransitReminderResponse> response;

            try
            {
                var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

                builder.AppendUrlSegment(Transits);
                builder.AppendUrlSegment(Notifications);
                builder.AppendUrlSegment(Reminders);

                var serviceResponse =
                    await _api.PrepareAndSendRequest<List<TransitReminderResponse>>(HttpMethod.Get, builder.Uri,
                        null);

                response = serviceResponse?.Data ?? [];
            }
            catch (Exception e)
            {
                // Any exception is written to the console and turned into an empty list, so a
                // notification run sees no reminders instead of an error.
                Console.WriteLine(e.Message);
                response = [];
            }

            return response;
        }

        /// <summary>
        /// Sent as a POST with no body; both planet names travel as the natalPlanet and
        /// transitingPlanet query parameters, and neither is checked for null or empty here.
        /// </summary>
        public async Task<List<TransitReminderResponse>> GetRelatedTransitsReminders(string natalPlanet, string transitingPlanet)
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Transits);
            builder.AppendUrlSegment(RelatedReminders);
            builder.AppendQueryParameter(NatalPlanet, natalPlanet);
            builder.AppendQueryParameter(TransitingPlanet, transitingPlanet);

            var response =
                await _api.PrepareAndSendRequest<List<TransitReminderResponse>>(HttpMethod.Post, builder.Uri,
                    null);
            return response?.Data ?? [];
        }

        public async Task<List<NatalAspectResponse>> GetNatalAspectsAsync()
        {
            var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

            builder.AppendUrlSegment(Transits);
            builder.AppendUrlSegment(Natal);

            // Takes no date: the request is a GET on Transits/natal with no query, and a missing
            // result gives an empty list.
            var response =
                await _api.PrepareAndSendRequest<List<NatalAspectResponse>>(HttpMethod.Get, builder.Uri, null);
            return response?.Data ?? [];
        }
    }
}
