/*
 * Holds relative API paths under user/, app/ and connect/, plus OAuth 2.0 token request parameter
 * names and values.
 */
namespace Eldetec.Utilities.Constants
{
	public static class Endpoints
	{
		public const string MyChart = "user/mychart";

        public const string WheelChart = "user/wheelchart";

        public const string PasswordRecovery = "user/forgotpassword";

		public const string ResetPassword = "user/resetpassword";

		public const string NotificationPreferences = "user/notification/preferences";

		/// <summary>
		/// Like the other routes, this is a relative path with no leading slash.
		/// </summary>
		public const string ConnectToken = "connect/token";

		public const string AppSecrets = "app/secrets";

		public const string Announcements = "app/announcements";

		public const string Self = "user/self";

		/// <summary>
		/// From here on, the values are OAuth 2.0 token request field names and values, not paths.
		/// </summary>
		public const string Scope = "scope";

		public const string ClientId = "client_id";

		public const string ClientSecret = "client_secret";

		public const string GrantType = "grant_type";

		/// <summary>
		/// In OAuth 2.0, refresh_token and password are grant_type values, and refresh_token is
		/// also the name of the field that carries the token.
		/// </summary>
		public const string RefreshToken = "refresh_token";

		public const string Password = "password";

		public const string Username = "username";

        /// <summary>
        /// A space-separated scope list. offline_access is the standard OpenID Connect scope for
        /// requesting a refresh token.
        /// </summary>
        public const string EldetecOfflineAccess = "eldetec offline_access";
    }
}
