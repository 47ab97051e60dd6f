/*
 * Builds an invitation for a contact, carrying the phone number and the email both as given and as
 * a hash.
 */
using Eldetec.Utilities.Extensions;

namespace Eldetec.Models.Request
{
    public class InviteContactRequest
    {
        public string FirstName { get; set; }

        public DateTime? BirthDate { get; set; }

        public string PhoneNumber { get; set; }

        public string PhoneNumberHash { get; set; }

        public string Email { get; set; }

        public string EmailHash { get; set; }

        public bool HasUserProfile { get; set; }

        public string UserProfileId { get; set; }

        public InviteContactRequest(string firstName, string phone, string email, DateTime? birthDate, string userProfileId)
        {
            FirstName = firstName;

            PhoneNumber = phone;
            // The phone is hashed exactly as passed. The email goes through a null-conditional
            // call, so a missing email leaves EmailHash null.
            PhoneNumberHash = phone.ToSha256Hash();

            BirthDate = birthDate;

            Email = email;
            EmailHash = email?.ToSha256Hash();

            UserProfileId = userProfileId;
            // HasUserProfile follows the id: a null or empty id gives false.
            HasUserProfile = !string.IsNullOrEmpty(userProfileId);
        }
    }
}
