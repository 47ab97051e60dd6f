/*
 * Turns app values into readable analytics labels and holds the fixed event, parameter and screen
 * name strings that analytics calls use. GetReadablePageName looks a page's Type up in a fixed
 * type-to-label table and falls back to the type's own string form. GetReadableBoolean maps a flag
 * to "On" or "Off". The nested structs only carry constants, so nothing here shares state or needs
 * a call order.
 */
using Eldetec.Pages.Authentication;
using Eldetec.Pages.Popup;
using Eldetec.Pages.Shared;
using Eldetec.Pages.Splash;
using Eldetec.Pages.Transits;
using Eldetec.Pages.UserProfile;

namespace Eldetec.Utilities.Helpers;

public class AnalyticsHelper
{
    /// <summary>
    /// Gives "On" for true and "Off" for false, for toggle values sent as event parameters.
    /// </summary>
    public static string GetReadableBoolean(bool boolValue)
    {
        return boolValue ? "On" : "Off";
    }

    /// <summary>
    /// Example: typeof(LoginWithEmailPage) gives "Login Screen". A page type missing from the table
    /// gives Type.ToString(), the namespace-qualified type name, so unmapped screens still get a
    /// distinct label.
    /// </summary>
    public static string GetReadablePageName(Type pageType)
    {
        if (!_pageTypesToNames.ContainsKey(pageType))
            return pageType.ToString();

        return _pageTypesToNames[pageType];
    }

	/// <summary>
	/// Each read builds a new dictionary, so a hit in GetReadablePageName builds two: one for
	/// ContainsKey and one for the indexer. Both hold the same fixed entries, so the result is the
	/// same. Each page listed must be a distinct type, since a duplicate key makes the initializer
	/// throw on every read.
	/// </summary>
	static Dictionary<Type, string> _pageTypesToNames
	{
		get
		{
			return new Dictionary<Type, string>
			{
				{ typeof(LoadingPage), "Launch Screen" },
				{ typeof(AccountRecoveryPage), "Forgot Password Screen" },
				{ typeof(BirthRegistrationPage), "Birth Info Registration Screen" },
				{ typeof(LoginWithEmailPage), "Login Screen" },
				{ typeof(OnboardingStepOnePage), "Sign Up Screen" },
				{ typeof(ProfilePhotoRegistrationPage), "Photo Registration Screen" },
				{ typeof(SupportPage), "Support Page Screen" },
				{ typeof(ResetPasswordPage), "Reset Password Screen" },
				{ typeof(AccountSettingsPage), "Account Settings Screen" },
				{ typeof(ChangePasswordPopupPage), "App Settings Change Password" },
				{ typeof(NotificationSettingsPage), "Notification Settings Screen" },
				{ typeof(TransitQualityPage), "Transit Quality Helper Screen" },
				{ typeof(TransitPlanetPage), "Transiting Planet Tooltip" },
				{ typeof(TransitReminderPage), "Transit Detail Screen" }
			};
		}
	}

	/// <summary>
	/// These are constants, so their values are fixed at compile time.
	/// ProfilePhotoRegistrationViewModel sends UserAccountCreation with Step and Username from
	/// ParameterNames.
	/// </summary>
	public struct EventNames
    {
        public const string ScreenTime = "screen_time";
        public const string ScreenView = "screen_view";
        public const string NotificationReceived = "notification_received";
        public const string NotificationOpened = "notification_opened";
        public const string NotificationDismissed = "notification_dismissed";
        public const string BirthInfoChanged = "birth_info_changed";
        public const string UserAccountDeleted = "user_account_deleted";
        public const string UserAccountCreation = "user_account_creation";
		public const string SignUpTapped = "sign_up_button_tapped";
        public const string UnknownTapped = "unknown_birthtime_tapped";
		public const string ContactUsTapped = "contact_us_tapped";
		public const string ShareEldetecTapped = "share_eldetec_button_tapped";
        public const string NotificationSettingsChanged = "notification_settings_changed";
    }

    public struct ParameterNames
    {
        public const string ScreenName = "screen_name";
        public const string ScreenClass = "screen_class";
        public const string BirthDate = "birth_date";
        public const string BirthTime = "birth_time";
        public const string BirthLocation = "birth_location";
        public const string Step = "step";
        public const string Username = "username";
    }

    public struct ScreenNames
    {
        public const string DailyTab = "Daily Tab";
        public const string MyChartTab = "My Chart Tab";
        public const string TransitsTab = "Transits Tab";
        public const string LongTermTab = "Long Term Tab";
        public const string ShortTermTab = "Short Term Tab";
        public const string ConnectionsTab = "Connections Tab";
        public const string MyChartAboutTab = "My Chart About Tab";
        public const string MyChartRelationshipTab = "My Chart Relationship Tab";
        public const string MyChartAspectsTab = "My Chart Aspects Tab";
    }
}
