/*
 * Represents an address-book contact with names, photo, birth date, and labelled emails and phone
 * numbers. Each label is built once in the constructor as display text ending in a colon and a
 * space.
 */
using Eldetec.Utilities.Extensions;

namespace Eldetec.Models.Data
{
    public class Contact
    {
        public string Id { get; set; }

        public string GivenName { get; set; } = string.Empty;
        public string FamilyName { get; set; } = string.Empty;
        public bool HasPhoto { get; set; }
        public byte[]? Photo { get; set; }
        public DateTime? BirthDate { get; set; }

        public IEnumerable<ContactEmail> Emails { get; set; }

        public IEnumerable<ContactPhone> PhoneNumbers { get; set; }

        public string DisplayName
        {
            get
            {
                // Falls back to whichever name is present. GivenName A with a blank family name
                // gives A, and A with B gives "A B". When both are blank, FamilyName is returned
                // as it is.
                if (string.IsNullOrWhiteSpace(GivenName))
                    return FamilyName;

                if (string.IsNullOrWhiteSpace(FamilyName))
                    return GivenName;

                return $"{GivenName} {FamilyName}";
            }
        }
    }

    public class ContactPhone
    {
        public string Label { get; set; }
        public string PhoneNumber { get; set; }

        public ContactPhone(string label, string phoneNumber)
        {
            // A null label, or one that ToLabel maps to null, falls back to the localized Phone
            // text; either way ": " is appended. ContactEmail builds its label the same way,
            // falling back to the Email text.
            Label = $"{label?.ToLabel() ?? Resources.Strings.Strings.Phone}: ";
            PhoneNumber = phoneNumber;
        }
    }

    public class ContactEmail
    {
        public string Label { get; set; }
        public string Email { get; set; }

        public ContactEmail(string label, string email)
        {
            Label = $"{label?.ToLabel() ?? Resources.Strings.Strings.Email}: ";
            Email = email;
        }
    }
}
