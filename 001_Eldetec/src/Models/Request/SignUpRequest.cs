/*
 * Builds sign-up credentials using the email as the username, plus a hash of the lowercased email
 * so that letter case does not change it.
 */
using Eldetec.Utilities.Extensions;

namespace Eldetec.Models.Request
{
    public class SignUpRequest
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string EmailHash { get; set; }

        public SignUpRequest(string email, string password)
        {
            Username = email;
            Password = password;

            EmailHash = email.ToLowerInvariant().ToSha256Hash();
        }
    }
}
