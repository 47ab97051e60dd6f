/*
 * Describes a partial profile update in which unset fields mean no change; IsNullOrEmpty reports
 * whether anything was set.
 */
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;

namespace Eldetec.Models.Request
{
    public class UpdatePersonalInfoRequest
    {
        public string Name { get; set; }

        public PronounType? Pronoun { get; set; }

        public string OldEmail { get; set; }

        public string NewEmail { get; set; }

        public DateTime? BirthDate { get; set; }

        public TimeSpan? BirthTime { get; set; }

        public bool IsUnknownBirthTime { get; set; }

        public bool KeepSunArchetype { get; set; }

        public string BirthPlace { get; set; }

        public string BirthPlaceId { get; set; }

        public string PhoneNumber { get; set; }

        public string PhoneHash { get; set; }

        public string EmailHash { get; set; }

        public UpdatePersonalInfoRequest() { }

        public UpdatePersonalInfoRequest(string phoneNumber)
        {
            PhoneNumber = phoneNumber;
            // The phone is unformatted with an empty country code before hashing, and the raw
            // number is kept beside the hash.
            PhoneHash = phoneNumber.UnformatPhoneNumber("").ToSha256Hash();
        }

        public bool IsNullOrEmpty()
        {
            // Only the listed fields count. A request with just KeepSunArchetype, PhoneHash or
            // EmailHash set still returns true, while setting IsUnknownBirthTime alone makes it
            // false.
            return string.IsNullOrEmpty(Name)
                && string.IsNullOrEmpty(OldEmail)
                && string.IsNullOrEmpty(NewEmail)
                && !BirthDate.HasValue
                && !BirthTime.HasValue
                && !IsUnknownBirthTime
                && string.IsNullOrEmpty(BirthPlace)
                && string.IsNullOrEmpty(BirthPlaceId)
                && string.IsNullOrEmpty(PhoneNumber)
                && !Pronoun.HasValue;
        }
    }
}
