/*
 * Declares reads for self-care check-in, mood, sky and daily information, each with an optional
 * date. Notification variants take no date. Results are wrapped in WeatherNotificationModel<T>,
 * except the daily and moon-phase data.
 */
using Eldetec.Models.Response;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Eldetec.Services.Weather
{
    public interface IWeatherService
    {
        public Task<WeatherNotificationModel<SelfCareCheckinModel>> GetCurrentSelfCareCheckinInformation(DateTime? date = null);

        public Task<WeatherNotificationModel<CurrentMoodModel>> GetCurrentMoodInformation(DateTime? date = null);

        public Task<WeatherNotificationModel<CurrentSkyModel>> GetCurrentSkyInformation(DateTime? date = null);

        /// <summary>
        /// Returns a plain DailyResponse rather than the wrapper type.
        /// </summary>
        public Task<DailyResponse> GetDailyInformation(DateTime? date = null);

        public Task<WeatherNotificationModel<SelfCareCheckinModel>> GetCurrentSelfCareCheckinNotifications();

        public Task<WeatherNotificationModel<CurrentMoodModel>> GetCurrentMoodNotifications();

        /// <summary>
        /// Returns a list of CurrentMoonPhase rather than a wrapped model.
        /// </summary>
        public Task<List<CurrentMoonPhase>> GetCurrentMoonPhaseNotifications();
    }
}
