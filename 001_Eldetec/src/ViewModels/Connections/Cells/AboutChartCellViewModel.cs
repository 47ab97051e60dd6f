/*
 * Builds the text, image and card lists for one planet's about-chart cell, all inside the
 * constructor, and exposes each piece as a property that raises change notification through
 * SetProperty. The planet flags are set first because the header, sign header and image choices
 * read them. Sign cards are found by the planet's text, and house cards by that text plus the
 * house number. For the rising planet the constructor stops after the sign part.
 */
using Eldetec.Models.Data;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Connections.Cells;

public class AboutChartCellViewModel : BaseCellViewModel
{
    private bool isNodes;
    public bool IsNodes
    {
        get => isNodes;
        set => SetProperty(ref isNodes, value);
    }

    private bool hasBirthTime;
    public bool HasBirthTime
    {
        get => hasBirthTime;
        set => SetProperty(ref hasBirthTime, value);
    }

    private bool isRising;
    public bool IsRising
    {
        get => isRising;
        set => SetProperty(ref isRising, value);
    }

    private bool isPrimalTriad;
    public bool IsPrimalTriad
    {
        get => isPrimalTriad;
        set => SetProperty(ref isPrimalTriad, value);
    }

    private string planetImage;
    public string PlanetImage
    {
        get => planetImage;
        set => SetProperty(ref planetImage, value);
    }

    private string intro;
    public string Intro
    {
        get => intro;
        set => SetProperty(ref intro, value);
    }

    private string header;
    public string Header
    {
        get => header;
        set => SetProperty(ref header, value);
    }

    private string signHeader;
    public string SignHeader
    {
        get => signHeader;
        set => SetProperty(ref signHeader, value);
    }

    private string houseHeader;
    public string HouseHeader
    {
        get => houseHeader;
        set => SetProperty(ref houseHeader, value);
    }

    private string primaryZodiac;
    public string PrimaryZodiac
    {
        get => primaryZodiac;
        set => SetProperty(ref primaryZodiac, value);
    }

    private string secondaryZodiac;
    public string SecondaryZodiac
    {
        get => secondaryZodiac;
        set => SetProperty(ref secondaryZodiac, value);
    }

    private string primaryHouse;
    public string PrimaryHouse
    {
        get => primaryHouse;
        set => SetProperty(ref primaryHouse, value);
    }

    private string secondaryHouse;
    public string SecondaryHouse
    {
        get => secondaryHouse;
        set => SetProperty(ref secondaryHouse, value);
    }

    private List<ExpandablePlainCellViewModel> signItems;
    public List<ExpandablePlainCellViewModel> SignItems
    {
        get => signItems;
        set => SetProperty(ref signItems, value);
    }

    private List<ExpandablePlainCellViewModel> houseItems;
    public List<ExpandablePlainCellViewModel> HouseItems
    {
        get => houseItems;
        set => SetProperty(ref houseItems, value);
    }

    public AboutChartCellViewModel(Planet planet, Zodiac zodiac, int house, string birthTime, ConnectionChartContent chartContent) : base()
    {
        IsNodes = planet.IsNodes();
        IsRising = planet.IsRising();
        IsPrimalTriad = planet.IsPrimalTriadPlanet();
        // Any non-empty string counts as a birth time, including one made only of spaces.
        HasBirthTime = !string.IsNullOrEmpty(birthTime);

        // Header always begins with a space: a primal-triad planet whose text is X gives " the X",
        // and any other planet gives " X".
        Header = IsPrimalTriad ? " the " + planet.ToText() : " " + planet.ToText();
        // Rising puts the sign first and appends the enum name Rising; other planets read "X in
        // Sign", with a leading "The " for triad planets.
        SignHeader = IsRising ? zodiac + " " + Planet.Rising : $"{(IsPrimalTriad ? "The " : string.Empty)}{planet.ToText()} in {zodiac}";
        PlanetImage = IsPrimalTriad ? planet.PlanetToIcon() : planet.PlanetToImageNameLevel2();

        // Takes the first entry whose NatalPlanet equals the planet text; chartContent and its
        // SignContent must be non-null, while no match just leaves signContent null.
        var signContent = chartContent.SignContent.FirstOrDefault(x => x.NatalPlanet == planet.ToText());
        Intro = signContent?.Intro;
        // With no matching entry or no cards, SignItems becomes an empty list rather than null,
        // while Intro stays null.
        SignItems = signContent?.Cards?.Select(x => new ExpandablePlainCellViewModel(x.Title, x.Description))?.ToList() ?? new List<ExpandablePlainCellViewModel>();

        // Returning here leaves HouseHeader and HouseItems null for the rising planet.
        if(IsRising)
            return;

        HouseHeader = $"{(IsPrimalTriad ? "The " : string.Empty)}{planet.ToText()} in {house.ToFormattedNumber()} house";
        // The house number is not range-checked, so a number with no entry simply yields an empty
        // HouseItems.
        var houseContent = chartContent.HouseContent.FirstOrDefault(x => x.NatalPlanet == planet.ToText() && x.HouseId == house);
        HouseItems = houseContent?.Cards?.Select(x => new ExpandablePlainCellViewModel(x.Title, x.Description))?.ToList() ?? new List<ExpandablePlainCellViewModel>();
    }
}
