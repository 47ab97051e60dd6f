/*
 * Builds one dashboard cell for a planet in a zodiac sign, holding the text, icons and colours the
 * view binds to. Two constructors fill the same properties in the same order. They differ only in
 * where the description and house number come from: a ZodiacCardData or a plain house number.
 * Without a birth time, both show Strings.Unknown as the sign, a prompt to add one as the
 * description, and AppConstants.Gray700 as the secondary colour. Setters notify only on change,
 * and colours are compared with the static object Equals.
 */
using Eldetec.Models.Data;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Dashboard.Cells;

public class PrimalTriadCellViewModel : BaseCellViewModel, IPlanetCell
{
  private Planet _planet;
  public Planet Planet { get => _planet; set { if (_planet == value) { return; } _planet = value; OnPropertyChanged(); } }

  private string? _planetIcon;
  public string? PlanetIcon { get => _planetIcon; set { if (_planetIcon?.Equals(value) == true) { return; } _planetIcon = value; OnPropertyChanged(); } }

  private Zodiac _zodiac;
  public Zodiac Zodiac { get => _zodiac; set { if (_zodiac == value) { return; } _zodiac = value; OnPropertyChanged(); } }

  private string? _zodiacIcon;
  public string? ZodiacIcon { get => _zodiacIcon; set { if (_zodiacIcon?.Equals(value) == true) { return; } _zodiacIcon = value; OnPropertyChanged(); } }

  private string? _subtitle;
  public string? Subtitle { get => _subtitle; set { if (_subtitle?.Equals(value) == true) { return; } _subtitle = value; OnPropertyChanged(); } }

  private string? _description;
  public string? Description { get => _description; set { if (_description?.Equals(value) == true) { return; } _description = value; OnPropertyChanged(); } }

  private bool _hasBirthTime;
  public bool HasBirthTime { get => _hasBirthTime; set { if (_hasBirthTime == value) { return; } _hasBirthTime = value; OnPropertyChanged(); } }

  private Color _primaryColor;
  public Color PrimaryColor { get => _primaryColor; set { if (Equals(_primaryColor, value)) { return; } _primaryColor = value; OnPropertyChanged(); } }

  private Color _secondaryColor;
  public Color SecondaryColor { get => _secondaryColor; set { if (Equals(_secondaryColor, value)) { return; } _secondaryColor = value; OnPropertyChanged(); } }

  private int _houseId;
  public int HouseId { get => _houseId; set { if (_houseId == value) { return; } _houseId = value; OnPropertyChanged(); } }

  private string? _house;
  public string? House { get => _house; set { if (_house?.Equals(value) == true) { return; } _house = value; OnPropertyChanged(); } }

  private bool _hasHouse;
  public bool HasHouse { get => _hasHouse; set { if (_hasHouse == value) { return; } _hasHouse = value; OnPropertyChanged(); } }

  private Color _houseChipColor;
  public Color HouseChipColor { get => _houseChipColor; set { if (Equals(_houseChipColor, value)) { return; } _houseChipColor = value; OnPropertyChanged(); } }

  /// <summary>
  /// The house number and description come from the card. A null card, or one with no descriptions,
  /// leaves Description null and HouseId 0.
  /// </summary>
  public PrimalTriadCellViewModel(Planet planet, Zodiac zodiac, ZodiacCardData zodiacCard, bool hasBirthTime, bool hasHouse)
  {
    Planet = planet;
    Zodiac = zodiac;
    HasHouse = hasHouse;
    HasBirthTime = hasBirthTime;
    Title = planet.ToText();
    Subtitle = hasBirthTime ? zodiac.ToString() : Strings.Unknown;
    // The test is written the other way round from the second constructor, but the outcome
    // matches. With no birth time you get the prompt, which joins three resource strings with the
    // birth-time word lowercased.
    Description = !hasBirthTime ? Strings.Add_a_ + Strings.Birth_Time.ToLower() + Strings._to_unlock : zodiacCard?.CardPlanetDescriptions?.FirstOrDefault()?.Description;
    PlanetIcon = planet.PlanetToIcon();
    ZodiacIcon = zodiac.ToZodiacImageName();
    HouseId = zodiacCard?.HouseId ?? 0;
    // The label is built even when HouseId is 0 or HasHouse is false. HasHouse is stored
    // separately and not consulted here.
    House = $"{HouseId.ToFormattedNumber()} {Strings.House}";
    PrimaryColor = planet.ToPrimaryColor();
    SecondaryColor = hasBirthTime ? planet.ToSecondaryColor() : AppConstants.Gray700;
    BackgroundColor = planet.ToBackgroundColor();
    HouseChipColor = planet.ToHouseChipColor();
  }

  /// <summary>
  /// Takes the house number directly. With a birth time, the description is the planet's own
  /// subtitle text rather than card content.
  /// </summary>
  public PrimalTriadCellViewModel(Planet planet, Zodiac zodiac, int house, bool hasBirthTime, bool hasHouse)
  {
    Planet = planet;
    Zodiac = zodiac;
    HasHouse = hasHouse;
    HasBirthTime = hasBirthTime;
    Title = planet.ToText();
    Subtitle = hasBirthTime ? zodiac.ToString() : Strings.Unknown;
    Description = hasBirthTime ? planet.PlanetToSubTitle() : Strings.Add_a_ + Strings.Birth_Time.ToLower() + Strings._to_unlock;
    PlanetIcon = planet.PlanetToIcon();
    ZodiacIcon = zodiac.ToZodiacImageName();
    HouseId = house;
    // This is the same label as in the card constructor, built by concatenation instead of
    // interpolation.
    House = HouseId.ToFormattedNumber() + " " + Strings.House;
    PrimaryColor = planet.ToPrimaryColor();
    SecondaryColor = hasBirthTime ? planet.ToSecondaryColor() : AppConstants.Gray700;
    BackgroundColor = planet.ToBackgroundColor();
    HouseChipColor = planet.ToHouseChipColor();
  }
}
