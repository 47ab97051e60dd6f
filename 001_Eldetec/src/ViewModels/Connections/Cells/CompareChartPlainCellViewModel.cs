/*
 * Holds the text of a plain comparison cell in one of two layouts. The first constructor splits a
 * trailing plural planet name off the subtitle so that it can be shown on its own. The second
 * either fills the overline fields (title, both planets and both signs) or puts the title in
 * Subtitle, and it always builds the hyperlink text. A rising planet is replaced by the Rising
 * enum's text before it is stored.
 */
using Eldetec.Resources.Strings;
using Eldetec.Utilities;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Connections.Cells;

public class CompareChartPlainCellViewModel : BaseCellViewModel
{
    private string primaryPlanet;
    public string PrimaryPlanet
    {
        get => primaryPlanet;
        set => SetProperty(ref primaryPlanet, value);
    }

    private string primaryZodiac;
    public string PrimaryZodiac
    {
        get => primaryZodiac;
        set => SetProperty(ref primaryZodiac, value);
    }

    private string secondaryPlanet;
    public string SecondaryPlanet
    {
        get => secondaryPlanet;
        set => SetProperty(ref secondaryPlanet, value);
    }

    private string secondaryZodiac;
    public string SecondaryZodiac
    {
        get => secondaryZodiac;
        set => SetProperty(ref secondaryZodiac, value);
    }

    private string subtitle;
    public string Subtitle
    {
        get => subtitle;
        set => SetProperty(ref subtitle, value);
    }

    private string description;
    public string Description
    {
        get => description;
        set => SetProperty(ref description, value);
    }

    private bool hasHyperlink;
    public bool HasHyperlink
    {
        get => hasHyperlink;
        set => SetProperty(ref hasHyperlink, value);
    }
    private string hypelink;
    public string Hypelink
    {
        get => hypelink;
        set => SetProperty(ref hypelink, value);
    }

    public CompareChartPlainCellViewModel(string title, string subtitle, string description, string primaryPlanet) : base()
    {
        Title = title;
        Description = description;
        
        var primaryPlanetName = primaryPlanet?.ToPlural();

        // EndsWith without a comparison argument compares by the current culture. A null
        // primaryPlanet, or a null or non-matching subtitle, keeps the whole subtitle and leaves
        // PrimaryPlanet null.
        if (primaryPlanetName is not null && subtitle?.EndsWith(primaryPlanetName) == true)
        {
            // If ToPlural gives "Xs" and subtitle is "Loves Xs", then length 8 minus 2 keeps
            // "Loves " with its trailing space, and PrimaryPlanet becomes "Xs".
            Subtitle = subtitle.Substring(0, subtitle.Length - primaryPlanetName.Length);
            PrimaryPlanet = primaryPlanetName;
        }
        else
        {
            Subtitle = subtitle;
        }
    }
    public CompareChartPlainCellViewModel(string title, string description, string primaryPlanet, string primarySign, string secondaryPlanet, string secondarySign, bool hasOverline, bool hasHyperlink) : base()
    {
        Description = description;
        if (primaryPlanet is not null && primaryPlanet.IsRising())
        {
            primaryPlanet = Planet.Rising.ToText();
        }

        // Without an overline the planets and signs are not stored, yet primarySign and the
        // normalized primaryPlanet still feed the hyperlink text.
        if (hasOverline)
        {
            Title = title;
            PrimaryZodiac = primarySign;
            PrimaryPlanet = primaryPlanet;
            SecondaryZodiac = secondarySign;
            SecondaryPlanet = secondaryPlanet.IsRising() ? Planet.Rising.ToText() : secondaryPlanet;
        }
        else
        {
            Subtitle = title;
        }
        HasHyperlink = hasHyperlink;
        // Built whether or not hasHyperlink is true; a rising primary planet appears here as the
        // Rising text because of the replacement above.
        Hypelink = string.Format(Strings.Your__0___1__in_Relationship__my_chart_, primarySign, primaryPlanet); 
    }
}
