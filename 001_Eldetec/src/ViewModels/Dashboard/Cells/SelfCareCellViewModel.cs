/*
 * Builds a self-care cell from either a check-in aspect or a current mood, filling a title, an
 * aspect line, a time line and a trimmed description.
 */
using Eldetec.Models.Response;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Dashboard.Cells;

public class SelfCareCellViewModel : BaseCellViewModel
{
  private string? _displayAspect;
public string? DisplayAspect { get => _displayAspect; set { if (_displayAspect?.Equals(value) == true) { return; } _displayAspect = value; OnPropertyChanged(); } }

private string? _displayTime;
public string? DisplayTime { get => _displayTime; set { if (_displayTime?.Equals(value) == true) { return; } _displayTime = value; OnPropertyChanged(); } }

private string? _description;
public string? Description { get => _description; set { if (_description?.Equals(value) == true) { return; } _description = value; OnPropertyChanged(); } }

  public SelfCareCellViewModel(SelfCareCheckinModel model)
  {
    Title = model.Title;
    DisplayAspect = $"{model.TransitPlanet} {model.AspectType} {model.NatalPlanet}";
    // A conjunction shows a start-to-end range, while any other aspect shows only its end. The
    // match is an exact string comparison with the localized Strings.Conjunct text.
    DisplayTime = model.AspectType == Strings.Conjunct ? model.StartDate.ToLocalTime().ToStartAndEndDayTime(model.EndDate.ToLocalTime()) : model.EndDate.ToLocalTime().TotUntilDay();
    // Only the trailing run of newline characters is stripped; leading text and inner blank lines
    // stay.
    Description = model.Content.TrimEnd(Environment.NewLine.ToCharArray());
  }

  public SelfCareCellViewModel(CurrentMoodModel model)
  {
    Title = model.Title;
    DisplayTime = model.EndDate.ToLocalTime().TotUntilDay();
    // Reads as "<planet> in the <number> House", built from fixed English text rather than
    // resource strings.
    DisplayAspect = model.TransitingPlanet + " in the " + model.TransitHouse.ToFormattedNumber() + " House";
    Description = model.Content.TrimEnd(Environment.NewLine.ToCharArray());
  }
}
