/*
 * Holds the daily payload: sky, mood, self-care and moon-phase entries, each grouped under a
 * titled list. Every item class is observable, and its setters raise a change notification only
 * when the new value differs from the stored one. Strings compare ordinally, DateTimes compare by
 * ticks, and lists and nested models compare by reference. CurrentSkyModel also exposes an icon
 * and a date-range string derived from its fields, and raises notifications for those when their
 * source fields change. It keeps two expansion flags that Collapse clears together.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Newtonsoft.Json;

namespace Eldetec.Models.Response;

/// <summary>
/// Each section is deserialized independently, so any one of them can be null when the JSON omits
/// it.
/// </summary>
public class DailyResponse
{        
    public WeatherNotificationModel<CurrentSkyModel> CurrentSky { get; set; }
    /// <summary>
    /// The sign and house mood sections share the CurrentMoodModel type and differ only in which
    /// fields the data fills.
    /// </summary>
    public WeatherNotificationModel<CurrentMoodModel> CurrentMoodSign { get; set; }
    public WeatherNotificationModel<CurrentMoodModel> CurrentMoodHouse { get; set; }
    public WeatherNotificationModel<SelfCareCheckinModel> CurrentSelfCare { get; set; }
    /// <summary>
    /// Moon phases are a bare list with no section title, unlike the four wrapped sections above.
    /// </summary>
    public List<CurrentMoonPhase> CurrentMoonPhase { get; set; }
}

/// <summary>
/// Wraps a section heading together with the list of items shown under it.
/// </summary>
public class WeatherNotificationModel<T>
{
    public string Title { get; set; }
    public List<T> Data { get; set; }
}

/// <summary>
/// Describes a transit aspect between a transiting and a natal planet over a date range. Its
/// display strings are stored separately from the dates.
/// </summary>
public class SelfCareCheckinModel : ObservableObject
{
    private string title;
    public string Title
    {
        get { return title; }
        set
        {
            // An ordinal comparison, so "Mars" and "mars" count as different and raise a
            // notification, while null replacing null raises none.
            if (string.Equals(title, value, StringComparison.Ordinal))
            {
                return;
            }

            title = value;
            OnPropertyChanged(nameof(Title));
        }
    }

    private string transitPlanet;
    public string TransitPlanet
    {
        get { return transitPlanet; }
        set
        {
            if (string.Equals(transitPlanet, value, StringComparison.Ordinal))
            {
                return;
            }

            transitPlanet = value;
            OnPropertyChanged(nameof(TransitPlanet));
        }
    }
       
    private string aspectType;
    public string AspectType
    {
        get { return aspectType; }
        set
        {
            if (string.Equals(aspectType, value, StringComparison.Ordinal))
            {
                return;
            }

            aspectType = value;
            OnPropertyChanged(nameof(AspectType));
        }
    }

    private string natalPlanet;
    public string NatalPlanet
    {
        get { return natalPlanet; }
        set
        {
            if (string.Equals(natalPlanet, value, StringComparison.Ordinal))
            {
                return;
            }

            natalPlanet = value;
            OnPropertyChanged(nameof(NatalPlanet));
        }
    }

    private DateTime startDate;
    public DateTime StartDate
    {
        get { return startDate; }
        set
        {
            // The static DateTime.Equals compares ticks only, so the same clock value with a
            // different Kind counts as equal and raises nothing.
            if (DateTime.Equals(startDate, value))
            {
                return;
            }

            startDate = value;
            OnPropertyChanged(nameof(StartDate));
        }
    }

    private DateTime exactTime;
    public DateTime ExactTime
    {
        get { return exactTime; }
        set
        {
            if (DateTime.Equals(exactTime, value))
            {
                return;
            }

            exactTime = value;
            OnPropertyChanged(nameof(ExactTime));
        }
    }
       
    private DateTime endDate;
    public DateTime EndDate
    {
        get { return endDate; }
        set
        {
            if (DateTime.Equals(endDate, value))
            {
                return;
            }

            endDate = value;
            OnPropertyChanged(nameof(EndDate));
        }
    }

    /// <summary>
    /// The display strings are set independently of the DateTime fields, and nothing here keeps
    /// them in step with those dates.
    /// </summary>
    private string displayAspect;
    public string DisplayAspect
    {
        get { return displayAspect; }
        set
        {
            if (string.Equals(displayAspect, value, StringComparison.Ordinal))
            {
                return;
            }

            displayAspect = value;
            OnPropertyChanged(nameof(DisplayAspect));
        }
    }

    private string displayTime;
    public string DisplayTime
    {
        get { return displayTime; }
        set
        {
            if (string.Equals(displayTime, value, StringComparison.Ordinal))
            {
                return;
            }

            displayTime = value;
            OnPropertyChanged(nameof(DisplayTime));
        }
    }

    private string content;
    public string Content
    {
        get { return content; }
        set
        {
            if (string.Equals(content, value, StringComparison.Ordinal))
            {
                return;
            }

            content = value;
            OnPropertyChanged(nameof(Content));
        }
    }
}
        
/// <summary>
/// Describes a mood entry: a planet and sign transiting a house over a date range, with its own
/// display strings.
/// </summary>
public class CurrentMoodModel : ObservableObject
{
    private string title;
    public string Title
    {
        get { return title; }
        set
        {
            if (string.Equals(title, value, StringComparison.Ordinal))
            {
                return;
            }

            title = value;
            OnPropertyChanged(nameof(Title));
        }
    }

    private string transitHouse;
    public string TransitHouse
    {
        get { return transitHouse; }
        set
        {
            if (string.Equals(transitHouse, value, StringComparison.Ordinal))
            {
                return;
            }

            transitHouse = value;
            OnPropertyChanged(nameof(TransitHouse));
        }
    }

    private string transitingPlanet;
    public string TransitingPlanet
    {
        get { return transitingPlanet; }
        set
        {
            if (string.Equals(transitingPlanet, value, StringComparison.Ordinal))
            {
                return;
            }

            transitingPlanet = value;
            OnPropertyChanged(nameof(TransitingPlanet));
        }
    }

    private string transitingSign;
    public string TransitingSign
    {
        get { return transitingSign; }
        set
        {
            if (string.Equals(transitingSign, value, StringComparison.Ordinal))
            {
                return;
            }

            transitingSign = value;
            OnPropertyChanged(nameof(TransitingSign));
        }
    }
       
    private DateTime startDate;
    public DateTime StartDate
    {
        get { return startDate; }
        set
        {
            if (DateTime.Equals(startDate, value))
            {
                return;
            }

            startDate = value;
            OnPropertyChanged(nameof(StartDate));
        }
    }
       
    private DateTime endDate;
    public DateTime EndDate
    {
        get { return endDate; }
        set
        {
            if (DateTime.Equals(endDate, value))
            {
                return;
            }

            endDate = value;
            OnPropertyChanged(nameof(EndDate));
        }
    }

    private string displayAspect;
    public string DisplayAspect
    {
        get { return displayAspect; }
        set
        {
            if (string.Equals(displayAspect, value, StringComparison.Ordinal))
            {
                return;
            }

            displayAspect = value;
            OnPropertyChanged(nameof(DisplayAspect));
        }
    }
       
    private string displayTime;
    public string DisplayTime
    {
        get { return displayTime; }
        set
        {
            if (string.Equals(displayTime, value, StringComparison.Ordinal))
            {
                return;
            }

            displayTime = value;
            OnPropertyChanged(nameof(DisplayTime));
        }
    }

    private string content;
    public string Content
    {
        get { return content; }
        set
        {
            if (string.Equals(content, value, StringComparison.Ordinal))
            {
                return;
            }

            content = value;
            OnPropertyChanged(nameof(Content));
        }
    }
}

/// <summary>
/// Describes one current-sky transit with its content blocks and an optional nested model of the
/// same type. It also keeps two expansion flags and two derived display values.
/// </summary>
public class CurrentSkyModel : ObservableObject
{
    private string title;
    public string Title
    {
        get { return title; }
        set
        {
            if (string.Equals(title, value, StringComparison.Ordinal))
            {
                return;
            }

            title = value;
            OnPropertyChanged(nameof(Title));
        }
    }

    private string transitHouse;
    public string TransitHouse
    {
        get { return transitHouse; }
        set
        {
            if (string.Equals(transitHouse, value, StringComparison.Ordinal))
            {
                return;
            }

            transitHouse = value;
            OnPropertyChanged(nameof(TransitHouse));
        }
    }
       
    private string transitPlanet;
    public string TransitPlanet
    {
        get { return transitPlanet; }
        set
        {
            if (string.Equals(transitPlanet, value, StringComparison.Ordinal))
            {
                return;
            }

            transitPlanet = value;
            // Icon is computed from TransitPlanet, so listeners have to hear that it changed
            // whenever the planet does.
            OnPropertyChanged(nameof(Icon));
            OnPropertyChanged(nameof(TransitPlanet));
        }
    }
       
    private string transitingSign;
    public string TransitingSign
    {
        get { return transitingSign; }
        set
        {
            if (string.Equals(transitingSign, value, StringComparison.Ordinal))
            {
                return;
            }

            transitingSign = value;
            OnPropertyChanged(nameof(TransitingSign));
        }
    }

    private DateTime startDate;
    public DateTime StartDate
    {
        get { return startDate; }
        set
        {
            if (DateTime.Equals(startDate, value))
            {
                return;
            }

            startDate = value;
            // TimePeriod reads both dates, so each date setter announces it as well.
            OnPropertyChanged(nameof(TimePeriod));
            OnPropertyChanged(nameof(StartDate));
        }
    }
       
    private DateTime endDate;
    public DateTime EndDate
    {
        get { return endDate; }
        set
        {
            if (DateTime.Equals(endDate, value))
            {
                return;
            }

            endDate = value;
            OnPropertyChanged(nameof(TimePeriod));
            OnPropertyChanged(nameof(EndDate));
        }
    }

    private List<CurrentSkyContent> content;
    public List<CurrentSkyContent> Content
    {
        get { return content; }
        set
        {
            // List does not override Equals, so this is a reference check. Changing items inside
            // the same list raises nothing, while assigning a new list with the same items does
            // raise a notification.
            if (Equals(content, value))
            {
                return;
            }

            content = value;
            OnPropertyChanged(nameof(Content));
        }
    }

    /// <summary>
    /// Nests another CurrentSkyModel, which can carry its own AdditionalModel in turn. It is
    /// compared by reference in the setter.
    /// </summary>
    private CurrentSkyModel additionalModel;
    public CurrentSkyModel AdditionalModel
    {
        get { return additionalModel; }
        set
        {
            if (Equals(additionalModel, value))
            {
                return;
            }

            additionalModel = value;
            OnPropertyChanged(nameof(AdditionalModel));
        }
    }

    /// <summary>
    /// Neither flag is marked JsonIgnore, so both are read from and written to JSON like the data
    /// fields.
    /// </summary>
    private bool isPlanetExpanded;
    public bool IsPlanetExpanded
    {
        get { return isPlanetExpanded; }
        set
        {
            if (isPlanetExpanded == value)
            {
                return;
            }

            isPlanetExpanded = value;
            OnPropertyChanged(nameof(IsPlanetExpanded));
        }
    }

    private bool isHouseExpanded;
    public bool IsHouseExpanded
    {
        get { return isHouseExpanded; }
        set
        {
            if (isHouseExpanded == value)
            {
                return;
            }

            isHouseExpanded = value;
            OnPropertyChanged(nameof(IsHouseExpanded));
        }
    }

    [JsonIgnore]
    public string Icon => TransitPlanet.ToCurrentSkyIcon();

    [JsonIgnore]
    public string TimePeriod => $"{StartDate:MMMM d, yyyy} - {EndDate:MMMM d, yyyy}";

    /// <summary>
    /// Each setter ignores an unchanged value, so only the flags that were true raise a
    /// notification.
    /// </summary>
    public void Collapse()
    {
        IsHouseExpanded = false;
        IsPlanetExpanded = false;
    }
}
       
/// <summary>
/// A titled text block shown under a current-sky entry.
/// </summary>
public class CurrentSkyContent : ObservableObject
{
    private string title;
    public string Title
    {
        get { return title; }
        set
        {
            if (string.Equals(title, value, StringComparison.Ordinal))
            {
                return;
            }

            title = value;
            OnPropertyChanged(nameof(Title));
        }
    }
       
    private string _description;
    public string Description
    {
        // Trimmed on read, not on write, so the stored text keeps its whitespace; a null value
        // reads as null.
        get { return _description?.Trim(); }
        set
        {
            // Compares against the untrimmed stored text. Setting the trimmed form of a padded
            // value therefore raises a change even though the getter's result stays the same.
            if (string.Equals(_description, value, StringComparison.Ordinal))
            {
                return;
            }
               
            _description = value;

            OnPropertyChanged(nameof(Description));
        }
    }
}

/// <summary>
/// One moon phase with its text and the period it covers.
/// </summary>
public class CurrentMoonPhase : ObservableObject
{
    private string title;
    public string Title
    {
        get { return title; }
        set
        {
            if (string.Equals(title, value, StringComparison.Ordinal))
            {
                return;
            }

            title = value;
            OnPropertyChanged(nameof(Title));
        }
    }

    private string content;
    public string Content
    {
        get { return content; }
        set
        {
            if (string.Equals(content, value, StringComparison.Ordinal))
            {
                return;
            }

            content = value;
            OnPropertyChanged(nameof(Content));
        }
    }

    private MoonPhase moonPhase;
    public MoonPhase MoonPhase
    {
        get { return moonPhase; }
        set
        {
            // MoonPhase is an enum, so == compares the underlying values directly.
            if (moonPhase == value)
            {
                return;
            }

            moonPhase = value;
            OnPropertyChanged(nameof(MoonPhase));
        }
    }

    private DateTime startDate;
    public DateTime StartDate
    {
        get { return startDate; }
        set
        {
            if (DateTime.Equals(startDate, value))
            {
                return;
            }
               
            startDate = value;
            OnPropertyChanged(nameof(StartDate));
        }
    }
       
    private DateTime endDate;
    public DateTime EndDate
    {
        get { return endDate; }
        set
        {
            if (DateTime.Equals(endDate, value))
            {
                return;
            }
               
            endDate = value;
            OnPropertyChanged(nameof(EndDate));
        }
    }
}
