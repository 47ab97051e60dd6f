/*
 * Turns a device contact into an upload request that carries the names and birth date in plain
 * form, but the emails and phone numbers only as hashes.
 */
using Eldetec.Models.Data;
using Contact = Eldetec.Models.Data.Contact;
using Eldetec.Utilities.Extensions;

namespace Eldetec.Models.Request
{
    public class ContactRequest
    {
        public string Id { get; set; }

        public string GivenName { get; set; }

        public string FamilyName { get; set; }

        public List<string> PhoneNumbers { get; set; } = new();

        public List<string> Email { get; set; } = new();

        public DateTime? BirthDate { get; set; }

        public bool HasUserProfile { get; set; }

        public string UserProfileId { get; set; }

        public ContactRequest() { }

        /// <summary>
        /// HasUserProfile and UserProfileId are not set here, so they stay false and null.
        /// </summary>
        public ContactRequest(Contact contact, string countryCode = "")
        {
            Id = contact.Id;
            GivenName = contact.GivenName;
            FamilyName = contact.FamilyName;
            BirthDate = contact.BirthDate;

            // Emails are lowercased before hashing, so differently cased copies of one address
            // give the same hash. Phone numbers are first unformatted with the given country code.
            Email = contact.Emails.Select(x => x.Email.ToLowerInvariant().ToSha256Hash()).ToList();
            PhoneNumbers = contact.PhoneNumbers.Select(x => x.PhoneNumber.UnformatPhoneNumber(countryCode).ToSha256Hash()).ToList();
        }
    }
}
