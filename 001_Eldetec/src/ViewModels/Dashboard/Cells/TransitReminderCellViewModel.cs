/*
 * Holds the display text for one transit reminder cell. The second constructor fills it from a
 * TransitReminderResponse: it copies the title, subtitle, description and both planet names,
 * derives the icon from the transiting planet and formats the date range. The parameterless
 * constructor leaves the properties declared here null.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Eldetec.Models.Response;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Dashboard.Cells;

public class TransitReminderCellViewModel : BaseCellViewModel
{
    #region properties

    private string transitingPlanet;
    public string TransitingPlanet
    {
        get => transitingPlanet;
        set
        {
            // Ordinal comparison skips notifications for unchanged text; each property below works
            // the same way.
            if (string.Equals(transitingPlanet, value, StringComparison.Ordinal)) return;
            transitingPlanet = value;
            OnPropertyChanged(nameof(TransitingPlanet));
        }
    }

    private string natalPlanet;
    public string NatalPlanet
    {
        get => natalPlanet;
        set
        {
            if (string.Equals(natalPlanet, value, StringComparison.Ordinal)) return;
            natalPlanet = value;
            OnPropertyChanged(nameof(NatalPlanet));
        }
    }

    private string planetImage;
    public string PlanetImage
    {
        get => planetImage;
        set
        {
            if (string.Equals(planetImage, value, StringComparison.Ordinal)) return;
            planetImage = value;
            OnPropertyChanged(nameof(PlanetImage));
        }
    }

    private string subtitle;
    public string Subtitle
    {
        get => subtitle;
        set
        {
            if (string.Equals(subtitle, value, StringComparison.Ordinal)) return;
            subtitle = value;
            OnPropertyChanged(nameof(Subtitle));
        }
    }

    private string description;
    public string Description
    {
        get => description;
        set
        {
            if (string.Equals(description, value, StringComparison.Ordinal)) return;
            description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    private string displayTime;
    public string DisplayTime
    {
        get => displayTime;
        set
        {
            if (string.Equals(displayTime, value, StringComparison.Ordinal)) return;
            displayTime = value;
            OnPropertyChanged(nameof(DisplayTime));
        }
    }

    #endregion

    #region Constructor

    public TransitReminderCellViewModel()
    {

    }

    /// <summary>
    /// transit must not be null, because its members are read directly.
    /// </summary>
    public TransitReminderCellViewModel(TransitReminderResponse transit)
    {
        Title = transit.Title;
        Subtitle = transit.Subtitle;
        Description = transit.Description;

        NatalPlanet = transit.NatalPlanet;
        TransitingPlanet = transit.TransitingPlanet;
        // The icon name comes from converting the transiting planet name to a planet transit value
        // and mapping that value to an icon.
        PlanetImage = transit.TransitingPlanet.ToPlanetTransit().PlanetTransitToIcon(true, false);

        // Both ends are converted to local time and shown as abbreviated month, day without a
        // leading zero and four-digit year, joined by " - "; a day of 4 shows as 4, not 04.
        DisplayTime = $"{transit.StartDate.ToLocalTime():MMM d, yyyy} - {transit.EndDate.ToLocalTime():MMM d, yyyy}";
    }

    #endregion
}
