/*
 * Describes one planet placement cell: the planet, its sign and the opposite sign, its house and
 * the opposite house, plus the colors the cell uses. Two constructors fill the same properties;
 * one takes optional ZodiacCardData with a cream and burgundy palette, the other a house number
 * with a black and blue palette. The lunar nodes are treated as a pair and are the only case that
 * gets an opposite-sign icon name. Each setter declared here raises OnPropertyChanged only when
 * the value changes.
 */
using Eldetec.Models.Data;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Extensions;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Constants;

namespace Eldetec.ViewModels.Dashboard.Cells
{
    public class PlanetCellViewModel : BaseCellViewModel, IPlanetCell
    {
        // Fields
        private Planet planet;
        private string? planetIcon;
        private Zodiac zodiac;
        private string? zodiacIcon;
        private Zodiac secondaryZodiac;
        private string? secondaryZodiacIcon;
        private string? subtitle;
        private string? description;
        private bool isNodes;
        private bool hasHouse;
        private bool hasBirthTime;
        private int houseId;
        private string? house;
        private int secondaryHouseId;
        private string? secondaryHouse;
        private Microsoft.Maui.Graphics.Color primaryColor;
        private Microsoft.Maui.Graphics.Color secondaryColor;
        private Microsoft.Maui.Graphics.Color borderColor;
        private Microsoft.Maui.Graphics.Color houseTextColor;
        private Microsoft.Maui.Graphics.Color houseBorderColor;
        private Microsoft.Maui.Graphics.Color houseBackgroundColor;
        // Backing
        public Planet Planet { get => planet; set { if (planet == value) return; planet = value; OnPropertyChanged(); } }
        public string? PlanetIcon { get => planetIcon; set { if (string.Equals(planetIcon, value)) return; planetIcon = value; OnPropertyChanged(); } }
        public Zodiac Zodiac { get => zodiac; set { if (zodiac == value) return; zodiac = value; OnPropertyChanged(); } }
        public string? ZodiacIcon { get => zodiacIcon; set { if (string.Equals(zodiacIcon, value)) return; zodiacIcon = value; OnPropertyChanged(); } }
        public Zodiac SecondaryZodiac { get => secondaryZodiac; set { if (secondaryZodiac == value) return; secondaryZodiac = value; OnPropertyChanged(); } }
        public string? SecondaryZodiacIcon { get => secondaryZodiacIcon; set { if (string.Equals(secondaryZodiacIcon, value)) return; secondaryZodiacIcon = value; OnPropertyChanged(); } }
        public string? Subtitle { get => subtitle; set { if (string.Equals(subtitle, value)) return; subtitle = value; OnPropertyChanged(); } }
        public string? Description { get => description; set { if (string.Equals(description, value)) return; description = value; OnPropertyChanged(); } }
        public bool IsNodes { get => isNodes; set { if (isNodes == value) return; isNodes = value; OnPropertyChanged(); } }
        public bool HasHouse { get => hasHouse; set { if (hasHouse == value) return; hasHouse = value; OnPropertyChanged(); } }
        public bool HasBirthTime { get => hasBirthTime; set { if (hasBirthTime == value) return; hasBirthTime = value; OnPropertyChanged(); } }
        public int HouseId { get => houseId; set { if (houseId == value) return; houseId = value; OnPropertyChanged(); } }
        public string? House { get => house; set { if (string.Equals(house, value)) return; house = value; OnPropertyChanged(); } }
        public int SecondaryHouseId { get => secondaryHouseId; set { if (secondaryHouseId == value) return; secondaryHouseId = value; OnPropertyChanged(); } }
        public string? SecondaryHouse { get => secondaryHouse; set { if (string.Equals(secondaryHouse, value)) return; secondaryHouse = value; OnPropertyChanged(); } }
        public Microsoft.Maui.Graphics.Color PrimaryColor { get => primaryColor; set { if (Equals(primaryColor, value)) return; primaryColor = value; OnPropertyChanged(); } }
        public Microsoft.Maui.Graphics.Color SecondaryColor { get => secondaryColor; set { if (Equals(secondaryColor, value)) return; secondaryColor = value; OnPropertyChanged(); } }
        public Microsoft.Maui.Graphics.Color BorderColor { get => borderColor; set { if (Equals(borderColor, value)) return; borderColor = value; OnPropertyChanged(); } }
        public Microsoft.Maui.Graphics.Color HouseTextColor { get => houseTextColor; set { if (Equals(houseTextColor, value)) return; houseTextColor = value; OnPropertyChanged(); } }
        public Microsoft.Maui.Graphics.Color HouseBorderColor { get => houseBorderColor; set { if (Equals(houseBorderColor, value)) return; houseBorderColor = value; OnPropertyChanged(); } }
        public Microsoft.Maui.Graphics.Color HouseBackgroundColor { get => houseBackgroundColor; set { if (Equals(houseBackgroundColor, value)) return; houseBackgroundColor = value; OnPropertyChanged(); } }

        /// <summary>
        /// Card-based constructor: zodiacCard may be null, which makes the house 0 and, with a
        /// birth time, the description null. hasHouse is only stored in HasHouse.
        /// </summary>
        public PlanetCellViewModel(Planet planet, Zodiac zodiac, ZodiacCardData? zodiacCard, bool hasBirthTime, bool hasHouse)
        {
            HasHouse = hasHouse;
            // Must be assigned before Title and Description below, because both read the IsNodes
            // property.
            IsNodes = planet.IsNodes();
            HasBirthTime = hasBirthTime;

            Planet = planet; PlanetIcon = planet.PlanetToImageNameLevel2();
            Title = IsNodes ? Strings.Lunar_Nodes : planet.ToText();
            // Without a birth time the sign name is replaced by Strings.Unknown, though zodiac
            // still drives the icons below.
            Subtitle = hasBirthTime ? zodiac.ToString() : Strings.Unknown;
            // For nodes, both node names joined by " & "; with a birth time, the first card planet
            // description, or null if the card, its list or its first entry is missing; otherwise
            // a prompt built from three resource strings with the middle one lower-cased.
            Description = IsNodes ? Planet.NorthNode.ToText() + " & " + Planet.SouthNode.ToText() : hasBirthTime ? zodiacCard?.CardPlanetDescriptions?.FirstOrDefault()?.Description : $"{Strings.Add_a_}{Strings.Birth_Time.ToLower()}{Strings._to_unlock}";
            Zodiac = zodiac; ZodiacIcon = zodiac.ToZodiacImageName();
            // SecondaryZodiac reads the Zodiac property, so it depends on the line above; its icon
            // stays empty unless this is the nodes cell.
            SecondaryZodiac = Zodiac.ToOppositeZodiac(); SecondaryZodiacIcon = IsNodes ? SecondaryZodiac.ToZodiacImageName() : string.Empty;

            // The label is the formatted number followed by Strings.House.
            HouseId = zodiacCard?.HouseId ?? 0; House = $"{HouseId.ToFormattedNumber()} {Strings.House}";
            // Derived from HouseId, so it must follow the assignment above.
            SecondaryHouseId = HouseId.ToOppositeHouse(); SecondaryHouse = $"{SecondaryHouseId.ToFormattedNumber()} {Strings.House}";

            // BackgroundColor comes from BaseCellViewModel; PrimaryColor and SecondaryColor share
            // Burgundy700.
            BorderColor = AppConstants.Black900;
            BackgroundColor = AppConstants.Cream100;
            PrimaryColor = AppConstants.Burgundy700;
            SecondaryColor = AppConstants.Burgundy700;
            HouseTextColor = AppConstants.Cream200;
            HouseBorderColor = AppConstants.Transparent;
            HouseBackgroundColor = AppConstants.Burgundy500;
        }

        /// <summary>
        /// House-number constructor: same flow and order as the card-based one, but the house comes
        /// from the caller and a known birth time is described through PlanetToSubTitle.
        /// </summary>
        public PlanetCellViewModel(Planet planet, Zodiac zodiac, int house, bool hasBirthTime, bool hasHouse)
        {
            HasHouse = hasHouse;
            IsNodes = planet.IsNodes();
            HasBirthTime = hasBirthTime;

            Planet = planet; PlanetIcon = planet.PlanetToImageNameLevel2();
            Title = IsNodes ? Strings.Lunar_Nodes : planet.ToText();
            Subtitle = hasBirthTime ? zodiac.ToString() : Strings.Unknown;
            // Same three-way choice as above; the prompt is built by concatenation, with the same
            // result as the interpolated form.
            Description = IsNodes ? Planet.NorthNode.ToText() + " & " + Planet.SouthNode.ToText() : hasBirthTime ? planet.PlanetToSubTitle() : Strings.Add_a_ + Strings.Birth_Time.ToLower() + Strings._to_unlock;
            Zodiac = zodiac; ZodiacIcon = zodiac.ToZodiacImageName();
            SecondaryZodiac = Zodiac.ToOppositeZodiac(); SecondaryZodiacIcon = IsNodes ? SecondaryZodiac.ToZodiacImageName() : string.Empty;

            HouseId = house; House = HouseId.ToFormattedNumber() + " " + Strings.House;
            SecondaryHouseId = HouseId.ToOppositeHouse(); SecondaryHouse = SecondaryHouseId.ToFormattedNumber() + " " + Strings.House;

            // Dark palette: background and border share Black900, and Blue100 serves as both
            // primary color and house background.
            BorderColor = AppConstants.Black900;
            PrimaryColor = AppConstants.Blue100;
            SecondaryColor = AppConstants.Cream200;
            BackgroundColor = AppConstants.Black900;
            HouseTextColor = AppConstants.Gray800;
            HouseBorderColor = AppConstants.Blue900;
            HouseBackgroundColor = AppConstants.Blue100;
        }
    }
}
