/*
 * Supplies the string keys used for cache lookups. Per-item keys join a fixed name with an id, and
 * sometimes a planet or a week value, using dots, so each item gets its own entry. Every other key
 * is a fixed name that equals its own identifier.
 */
namespace Eldetec.Utilities.Constants;

using Eldetec.Utilities.Extensions;

public static class CacheKeys
{
    /// <summary>
    /// For id "42" this gives "GetConnectionAsync.42"; the chart and wheel-chart keys below follow
    /// the same name-dot-id pattern.
    /// </summary>
    public static string GetConnectionAsync(string id) => $"GetConnectionAsync.{id}";

    public static string GetConnectionChartContentAsync(string id) =>
        $"GetConnectionChartContentAsync.{id}";

    public static string GetConnectionWheelChartContentAsync(string id) =>
        $"GetConnectionWheelChartContentAsync.{id}";

    /// <summary>
    /// Adds the planet as a third dotted part, so one connection keeps a separate entry per planet;
    /// for example, id "42" and planet "Mars" give
    /// "GetConnectionChartComparisonContentAsync.42.Mars".
    /// </summary>
    public static string GetConnectionChartComparisonContentAsync(string id, string planet) =>
        $"{nameof(GetConnectionChartComparisonContentAsync)}.{id}.{planet}";

    /// <summary>
    /// Keyed by what ToWeekOfYear returns rather than by the full date, so dates that give the same
    /// value share one entry.
    /// </summary>
    public static string GiftModalState(DateTime date) =>
        $"{nameof(GiftModalState)}.{date.ToWeekOfYear()}";

    /// <summary>
    /// Holds the text "GetConnectionsAsync" with no id part, so unlike the keys above it names a
    /// single entry.
    /// </summary>
    public static string GetConnectionsAsync = nameof(GetConnectionsAsync);

    /// <summary>
    /// Each constant's value comes from nameof, so renaming a constant also changes the key it
    /// stands for.
    /// </summary>
    public const string AccessToken = nameof(AccessToken);
    public const string UserProfile = nameof(UserProfile);
    public const string HasSeenPushPopup = nameof(HasSeenPushPopup);
    public const string IsVersionOff = nameof(IsVersionOff);
    public const string PreviousNotificationSettingState =
        nameof(PreviousNotificationSettingState);
    public const string WeatherNotificationReceived = nameof(WeatherNotificationReceived);
    public const string OnFirstUse = nameof(OnFirstUse);
    public const string CollectiveWeatherNotifications = nameof(CollectiveWeatherNotifications);
    public const string PersonalWeatherNotifications = nameof(PersonalWeatherNotifications);
    public const string LongTermTransitsEventsNotifications =
        nameof(LongTermTransitsEventsNotifications);
    public const string MyChartContent = nameof(MyChartContent);
    public const string NatalAspectContent = nameof(NatalAspectContent);
    public const string HasSeenAspectHelper = nameof(HasSeenAspectHelper);
    public const string HasReadNatalAspect = nameof(HasReadNatalAspect);
    public const string WheelChartContent = nameof(WheelChartContent);
    public const string DailyContent = nameof(DailyContent);
    public const string TransitsContent = nameof(TransitsContent);
    public const string ReloadDashboard = nameof(ReloadDashboard);
    public const string SubscriptionStatus = nameof(SubscriptionStatus);
    public const string AccountSettingsState = nameof(AccountSettingsState);
    public const string GiftLogs = nameof(GiftLogs);
    public const string HasSeenPaywall = nameof(HasSeenPaywall);
    public const string PendingConnectionRequestId = nameof(PendingConnectionRequestId);
    public const string OfferCode = nameof(OfferCode);
    public const string InfluencerCode = nameof(InfluencerCode);
}
