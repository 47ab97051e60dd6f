/*
 * Turns a planet-transit response into bindable dashboard cells: an outer cell holding a
 * collection of transit cells, each of which may carry a list of house-content cells. All the work
 * happens in the constructors, which copy and format response fields once. Every setter returns
 * early on an unchanged value and otherwise raises OnPropertyChanged. For string properties the
 * test is `_field?.Equals(value) == true`, so while the field is null every assignment notifies,
 * even another null.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Maui.Core.Extensions;
using Eldetec.Models.Response;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Dashboard.Cells;

public class PlanetTransitCellViewModel : BaseCellViewModel
{
  private bool _hasBirthTime;
  public bool HasBirthTime { get => _hasBirthTime; set { if (_hasBirthTime == value) { return; } _hasBirthTime = value; OnPropertyChanged(); } }

  private string? _natalPlanetHouse;
  public string? NatalPlanetHouse { get => _natalPlanetHouse; set { if (_natalPlanetHouse?.Equals(value) == true) { return; } _natalPlanetHouse = value; OnPropertyChanged(); } }

  private string? _natalPlanetImage;
  public string? NatalPlanetImage { get => _natalPlanetImage; set { if (_natalPlanetImage?.Equals(value) == true) { return; } _natalPlanetImage = value; OnPropertyChanged(); } }

  private ObservableCollection<TransitCellViewModel>? _transits;
  public ObservableCollection<TransitCellViewModel>? Transits { get => _transits; set { if (Equals(_transits, value)) { return; } _transits = value; OnPropertyChanged(); } }

  /// <summary>
  /// Copies the title and birth-time flag, then derives the rest from the response's Transits list,
  /// wrapping each entry in its own TransitCellViewModel in the same order.
  /// </summary>
  public PlanetTransitCellViewModel(PlanetTransit planetTransit, bool hasBirthTime)
  {
    Title = planetTransit.Title;
    HasBirthTime = hasBirthTime;
    NatalPlanetHouse = planetTransit.NatalPlanetHouse.FullHouseText;
    // The natal planet icon comes from the first transit alone. It stays null when Transits is
    // null or empty, or when that first entry has no NatalPlanet.
    NatalPlanetImage = planetTransit.Transits?.FirstOrDefault()?.NatalPlanet?.ToPlanetTransit().PlanetTransitToIcon();
    // A null Transits leaves this property null rather than an empty collection. An empty list
    // gives an empty collection.
    Transits = planetTransit.Transits?.Select(s => new TransitCellViewModel(s)).ToObservableCollection();
  }
}

/// <summary>
/// Presents one transit in two expandable sections, a planet part and a house part, both filled
/// from the Transit and its optional TransitingPlanetHouse.
/// </summary>
public class TransitCellViewModel : BaseCellViewModel
{
  /// <summary>
  /// The response object is kept as given, alongside the formatted copies below.
  /// </summary>
  public Transit Transit { get; }

  private string? _aspectImage;
  public string? AspectImage { get => _aspectImage; set { if (_aspectImage?.Equals(value) == true) { return; } _aspectImage = value; OnPropertyChanged(); } }

  private string? _transitPlanet;
  public string? TransitPlanet { get => _transitPlanet; set { if (_transitPlanet?.Equals(value) == true) { return; } _transitPlanet = value; OnPropertyChanged(); } }

  private string? _transitPlanetImage;
  public string? TransitPlanetImage { get => _transitPlanetImage; set { if (_transitPlanetImage?.Equals(value) == true) { return; } _transitPlanetImage = value; OnPropertyChanged(); } }

  private string? _planetTitle;
  public string? PlanetTitle { get => _planetTitle; set { if (_planetTitle?.Equals(value) == true) { return; } _planetTitle = value; OnPropertyChanged(); } }

  private string? _planetHeader;
  public string? PlanetHeader { get => _planetHeader; set { if (_planetHeader?.Equals(value) == true) { return; } _planetHeader = value; OnPropertyChanged(); } }

  private string? _planetSubtitle;
  public string? PlanetSubtitle { get => _planetSubtitle; set { if (_planetSubtitle?.Equals(value) == true) { return; } _planetSubtitle = value; OnPropertyChanged(); } }

  private string? _planetDescription;
  public string? PlanetDescription { get => _planetDescription; set { if (_planetDescription?.Equals(value) == true) { return; } _planetDescription = value; OnPropertyChanged(); } }

  private string? _planetDisplayTime;
  public string? PlanetDisplayTime { get => _planetDisplayTime; set { if (_planetDisplayTime?.Equals(value) == true) { return; } _planetDisplayTime = value; OnPropertyChanged(); } }

  /// <summary>
  /// Both expansion flags start false, because the constructor never sets them; Collapse resets
  /// them.
  /// </summary>
  private bool _planetExpanded;
  public bool IsPlanetExpanded { get => _planetExpanded; set { if (_planetExpanded == value) { return; } _planetExpanded = value; OnPropertyChanged(); } }
  #region House
  private int _house;
  public int House { get => _house; set { if (_house == value) { return; } _house = value; OnPropertyChanged(); } }

  private string? _houseTitle;
  public string? HouseTitle { get => _houseTitle; set { if (_houseTitle?.Equals(value) == true) { return; } _houseTitle = value; OnPropertyChanged(); } }

  private string? _houseHeader;
  public string? HouseHeader { get => _houseHeader; set { if (_houseHeader?.Equals(value) == true) { return; } _houseHeader = value; OnPropertyChanged(); } }

  private string? _houseSubtitle;
  public string? HouseSubtitle { get => _houseSubtitle; set { if (_houseSubtitle?.Equals(value) == true) { return; } _houseSubtitle = value; OnPropertyChanged(); } }

  private string? _houseDisplayTime;
  public string? HouseDisplayTime { get => _houseDisplayTime; set { if (_houseDisplayTime?.Equals(value) == true) { return; } _houseDisplayTime = value; OnPropertyChanged(); } }

  private List<HouseCellViewModel>? _houses;
  public List<HouseCellViewModel>? Houses { get => _houses; set { if (Equals(_houses, value)) { return; } _houses = value; OnPropertyChanged(); } }

  private bool _houseExpanded;
  public bool IsHouseExpanded { get => _houseExpanded; set { if (_houseExpanded == value) { return; } _houseExpanded = value; OnPropertyChanged(); } }
  #endregion

  public TransitCellViewModel(Transit transit)
  {
    Transit = transit;
    AspectImage = transit.Aspect.ToImageName();
    TransitPlanet = transit.TransitingPlanet;
    TransitPlanetImage = transit.TransitingPlanet.ToPlanetTransit().PlanetTransitToIcon();
    PlanetTitle = transit.Title;
    PlanetSubtitle = transit.Subtitle;
    PlanetHeader = transit.ActivationText;
    // Surrounding whitespace is removed so the text starts and ends flush.
    PlanetDescription = transit.Description.Trim();
    // Both ends are converted to local time and formatted as abbreviated month, day and four-digit
    // year, joined by a spaced dash.
    PlanetDisplayTime = $"{transit.StartDate.ToLocalTime():MMM d, yyyy} - {transit.EndDate.ToLocalTime():MMM d, yyyy}";
    HouseTitle = transit.TransitingPlanetHouse?.Title;
    // House is 0 when the transit has no TransitingPlanetHouse.
    House = transit.TransitingPlanetHouse?.HouseId ?? 0;
    HouseSubtitle = transit.TransitingPlanetHouse?.SubTitle;
    HouseHeader = transit.TransitingPlanetHouse?.ActivationText;
    // Houses stays null, not empty, when either the house or its HouseContent is missing.
    Houses = transit.TransitingPlanetHouse?.HouseContent?.Select(x => new HouseCellViewModel(x))?.ToList();
    // Each date here is nullable and reached through ?., so a missing house or date interpolates
    // as an empty string. With no house at all the result is just " - ".
    HouseDisplayTime = $"{transit.TransitingPlanetHouse?.StartDate?.ToLocalTime():MMM d, yyyy} - {transit.TransitingPlanetHouse?.EndDate?.ToLocalTime():MMM d, yyyy}";
  }

  /// <summary>
  /// Clears both sections at once. Each setter notifies only if that flag was true.
  /// </summary>
  public void Collapse()
  {
    IsHouseExpanded = false;
    IsPlanetExpanded = false;
  }
}

/// <summary>
/// Holds one titled paragraph of house content. Title is set on the base class, and the content is
/// trimmed of surrounding whitespace.
/// </summary>
public class HouseCellViewModel : BaseCellViewModel
{
  private string? _description;
  public string? Description { get => _description; set { if (_description?.Equals(value) == true) { return; } _description = value; OnPropertyChanged(); } }

  public HouseCellViewModel(HouseContent content)
  {
    Title = content.Title;
    Description = content.Content.Trim();
  }
}
