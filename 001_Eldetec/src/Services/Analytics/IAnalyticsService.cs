/*
 * Declares analytics logging for events, page views and the user identifier. Event parameters can
 * be passed as none, as one name-value pair, or as a string dictionary.
 */
using System;
using System.Collections.Generic;

namespace Eldetec.Services.Analytics
{
    public interface IAnalyticsService
    {
        void LogEvent(string eventId);

        void LogEvent(string eventId, string paramName, string value);

        void LogEvent(string eventId, Dictionary<string, string> parameters);

        void LogPageView(string screenName, string screenClassName);

        void SetUserId(string userId);

        /// <summary>
        /// This overload takes a page's Type in place of explicit screen and class names.
        /// </summary>
        void LogPageView(Type pageType);
    }
}
