/*
 * Holds the editable account profile as an observable model: each stored property compares the new
 * value with its field, returns early when nothing changed, and otherwise stores it and raises
 * change notifications, including for the text properties derived from it. Those derived
 * properties are marked JsonIgnore, so Newtonsoft serialization carries only the stored values.
 * PronounText and BirthDateText also accept writes and route them back into Pronoun and BirthDate,
 * so a view can bind to either form.
 */
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Newtonsoft.Json;

namespace Eldetec.Models.Data
{
    public class AccountSettingsModel : ObservableObject
    {
        private string? _name;
        private PronounType _pronoun;
        private string? _email;
        private string? _phoneNumber;
        private TimeSpan? _birthTime;
        private DateTime? _birthDate;
        private string? _birthPlaceId;
        private string? _birthPlace;
        private string? _homeTown;

        public string? Name
        {
            get => _name;
            set
            {
                // Ordinal comparison means a change of letter case alone counts as a new value and
                // raises a notification.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;

                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public PronounType Pronoun
        {
            get => _pronoun;
            set
            {
                if (_pronoun == value)
                    return;

                _pronoun = value;
                // PronounText is computed from the enum, so its bindings are told to refresh
                // whenever the enum changes.
                OnPropertyChanged(nameof(PronounText));
                OnPropertyChanged(nameof(Pronoun));
            }
        }

        public string? Email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal))
                    return;

                _email = value;
                // The shortened email is computed from Email, so its listeners are notified along
                // with Email's own.
                OnPropertyChanged(nameof(FormattedEmailAddess));
                OnPropertyChanged(nameof(Email));
            }
        }

        public string? PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                if (string.Equals(_phoneNumber, value, StringComparison.Ordinal))
                    return;

                _phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
            }
        }

        public TimeSpan? BirthTime
        {
            get => _birthTime;
            set
            {
                // Nullable.Equals treats two nulls as equal, so clearing an already empty birth
                // time raises nothing.
                if (Nullable.Equals(_birthTime, value))
                    return;

                _birthTime = value;
                OnPropertyChanged(nameof(BirthTimeText));
                OnPropertyChanged(nameof(BirthTime));
            }
        }

        public DateTime? BirthDate
        {
            get => _birthDate;
            set
            {
                if (Nullable.Equals(_birthDate, value))
                    return;

                _birthDate = value;
                OnPropertyChanged(nameof(BirthDateText));
                OnPropertyChanged(nameof(BirthDate));
            }
        }

        public string BirthPlaceId
        {
            get => _birthPlaceId;
            set
            {
                if (string.Equals(_birthPlaceId, value, StringComparison.Ordinal))
                    return;

                _birthPlaceId = value;
                OnPropertyChanged(nameof(BirthPlaceId));
            }
        }

        public string BirthPlace
        {
            get => _birthPlace;
            set
            {
                if (string.Equals(_birthPlace, value, StringComparison.Ordinal))
                    return;

                _birthPlace = value;
                OnPropertyChanged(nameof(BirthPlace));
            }
        }

        public string? HomeTown
        {
            get => _homeTown;
            set
            {
                if (string.Equals(_homeTown, value, StringComparison.Ordinal))
                    return;

                _homeTown = value;
                OnPropertyChanged(nameof(HomeTown));
            }
        }

        [JsonIgnore]
        public string PronounText
        {
            // Written text is mapped back to the enum with GetEnum, and the Pronoun setter then
            // raises both notifications; the equality check skips that round trip when the text
            // already matches.
            get => Pronoun.GetDescription();
            set
            {
                if (string.Equals(PronounText, value, StringComparison.Ordinal))
                    return;

                Pronoun = value.GetEnum<PronounType>();
                OnPropertyChanged(nameof(PronounText));
            }
        }

        [JsonIgnore]
        public string FormattedEmailAddess => Email.Length <= 20 ? Email : Email.Remove(16) + "...";

        [JsonIgnore]
        public string BirthDateText
        {
            // Example: 7 March 1990 is shown as 03/07/1990, and a null date is shown as an empty
            // string.
            get => BirthDate?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) ?? String.Empty;
            set
            {
                if (string.Equals(BirthDateText, value))
                    return;

                // Parsed month-first like the displayed text; empty text clears the date and
                // invalid text keeps the current date.
                if (string.IsNullOrWhiteSpace(value))
                    BirthDate = null;
                else if (DateTime.TryParseExact(value, "M/d/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                    BirthDate = date;
                // This is raised even when parsing failed and BirthDate stayed the same, so a
                // bound field reads the getter again and shows the kept date.
                OnPropertyChanged(nameof(BirthDateText));
            }
        }

        /// <summary>
        /// The time is added to today's midnight only so that it can be formatted as a 12-hour
        /// clock with the current culture's AM/PM designator; under an English culture 14:30 shows
        /// as 02:30 PM. Without a time, the localized Unknown text is shown.
        /// </summary>
        [JsonIgnore]
        public string BirthTimeText => BirthTime.HasValue ? $"{DateTime.Today.Add(BirthTime!.Value):hh:mm tt}" : Strings.Unknown;
    }
}
