/*
 * Declares transit queries: transits and reminders for an optional date, and reminders for
 * notifications. It also covers reminders for a natal and transiting planet pair, and natal
 * aspects.
 */
using Eldetec.Models.Response;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Eldetec.Services.Transit
{
    public interface ITransitService
    {
        /// <summary>
        /// transitDate defaults to null.
        /// </summary>
        public Task<TransitsResponse> GetTransits(DateTime? transitDate = null);

        public Task<List<TransitReminderResponse>> GetTransitsReminders(DateTime? transitDate = null);

        public Task<List<TransitReminderResponse>> GetTransitsRemindersForNotifications();

        /// <summary>
        /// Both planets are passed as plain strings.
        /// </summary>
        public Task<List<TransitReminderResponse>> GetRelatedTransitsReminders(string natalPlanet, string transitingPlanet);

        public Task<List<NatalAspectResponse>> GetNatalAspectsAsync();
    }
}
