/*
 * Turns a ConnectionResponse into the values a connection cell binds to: initials, a display name,
 * a birth-time flag and image names for the sun, moon and rising signs. All values are computed
 * once in the constructor. The response is kept in Connection, whose private setter lets outside
 * code read it but not replace it. Each setter ignores an equal value and otherwise raises
 * OnPropertyChanged.
 */
using Eldetec.Models.Response;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Dashboard.Cells
{
    public class ConnectionCellViewModel : BaseCellViewModel
    {
        // Fields
        private ConnectionResponse? connection;
        private string? initials;
        private string? displayName;
        private string? sunZodiac;
        private string? moonZodiac;
        private string? risingZodiac;
        private bool hasBirthTime;

        // Backing
        public ConnectionResponse? Connection { get => connection; private set { if (Equals(connection, value)) return; connection = value; OnPropertyChanged(); } }
        public string? Initials { get => initials; set { if (string.Equals(initials, value)) return; initials = value; OnPropertyChanged(); } }
        public string? DisplayName { get => displayName; set { if (string.Equals(displayName, value)) return; displayName = value; OnPropertyChanged(); } }
        public string? SunZodiac { get => sunZodiac; set { if (string.Equals(sunZodiac, value)) return; sunZodiac = value; OnPropertyChanged(); } }
        public string? MoonZodiac { get => moonZodiac; set { if (string.Equals(moonZodiac, value)) return; moonZodiac = value; OnPropertyChanged(); } }
        public string? RisingZodiac { get => risingZodiac; set { if (string.Equals(risingZodiac, value)) return; risingZodiac = value; OnPropertyChanged(); } }
        public bool HasBirthTime { get => hasBirthTime; set { if (hasBirthTime == value) return; hasBirthTime = value; OnPropertyChanged(); } }

        public ConnectionCellViewModel(ConnectionResponse connection)
        {
            Connection = connection;
            Initials = connection.FirstName.ToInitials();
            DisplayName = connection.FirstName.ToDisplayName();
            // A null or empty BirthTime counts as no birth time, so a blank string from the
            // response gives false.
            HasBirthTime = !string.IsNullOrEmpty(connection.BirthTime);
            SunZodiac = connection.UserZodiac.Sun.ToZodiacImageName();
            MoonZodiac = connection.UserZodiac.Moon.ToZodiacImageName();
            // The chart's Ascendant feeds the RisingZodiac property.
            RisingZodiac = connection.UserZodiac.Ascendant.ToZodiacImageName();
        }
    }
}
