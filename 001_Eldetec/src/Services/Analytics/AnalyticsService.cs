/*
 * Every logging call goes through Track, which passes an event name and optional string parameters
 * to App Center and swallows any exception. A page view becomes the ScreenView event with the
 * screen's name and class. The Type overload gets the name from AnalyticsHelper and uses the
 * type's full name as the class.
 */
using Eldetec.Utilities.Helpers;
using Microsoft.AppCenter;
using AppCenterAnalytics = Microsoft.AppCenter.Analytics.Analytics;

namespace Eldetec.Services.Analytics;

/// <summary>
/// Sends events to App Center Analytics. A failure to record is dropped, so analytics never breaks
/// the screen that logs.
/// </summary>
public class AnalyticsService : IAnalyticsService
{
    public void LogEvent(string eventId) => Track(eventId, null);

    /// <summary>
    /// paramName must not be null, because the dictionary is built before Track is called and so
    /// outside its catch.
    /// </summary>
    public void LogEvent(string eventId, string paramName, string value) =>
        Track(eventId, new Dictionary<string, string> { { paramName, value } });

    public void LogEvent(string eventId, Dictionary<string, string> parameters) => Track(eventId, parameters);

    public void LogPageView(string screenName, string screenClassName) =>
        Track(AnalyticsHelper.EventNames.ScreenView, new Dictionary<string, string>
        {
            { AnalyticsHelper.ParameterNames.ScreenName, screenName },
            { AnalyticsHelper.ParameterNames.ScreenClass, screenClassName }
        });

    public void LogPageView(Type pageType) =>
        LogPageView(AnalyticsHelper.GetReadablePageName(pageType), pageType.ToString());

    /// <summary>
    /// A failure here is swallowed in the same way as in Track.
    /// </summary>
    public void SetUserId(string userId)
    {
        try
        {
            AppCenter.SetUserId(userId);
        }
        catch (Exception)
        {
        }
    }

    private static void Track(string eventId, Dictionary<string, string>? parameters)
    {
        try
        {
            AppCenterAnalytics.TrackEvent(eventId, parameters);
        }
        catch (Exception)
        {
        }
    }
}
