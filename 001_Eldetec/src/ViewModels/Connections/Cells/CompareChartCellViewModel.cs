/*
 * Shows one planet with both users' signs side by side, each sign paired with an image name. Two
 * constructors take the planet and signs from a CosmicComparison, one of them replacing its planet
 * with an enum's text, and both pass them to the string constructor that does all the assigning.
 */
using Eldetec.Models.Response;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.Connections.Cells;

public class CompareChartCellViewModel : BaseCellViewModel
{
    private string planet;
    public string Planet
    {
        get => planet;
        set => SetProperty(ref planet, value);
    }

    private string primaryZodiac;
    public string PrimaryZodiac
    {
        get => primaryZodiac;
        set => SetProperty(ref primaryZodiac, value);
    }

    private string primaryZodiacImage;
    public string PrimaryZodiacImage
    {
        get => primaryZodiacImage;
        set => SetProperty(ref primaryZodiacImage, value);
    }

    private string secondaryZodiac;
    public string SecondaryZodiac
    {
        get => secondaryZodiac;
        set => SetProperty(ref secondaryZodiac, value);
    }

    private string secondaryZodiacImage;
    public string SecondaryZodiacImage
    {
        get => secondaryZodiacImage;
        set => SetProperty(ref secondaryZodiacImage, value);
    }

    /// <summary>
    /// A null comparison passes three nulls, which gives a null Planet, both signs shown as the
    /// localized Unknown text, and empty image names.
    /// </summary>
    public CompareChartCellViewModel(CosmicComparison comparison) : this(comparison?.Planet, comparison?.PrimaryUserSign, comparison?.SecondaryUserSign) { }

    public CompareChartCellViewModel(Planet planet, CosmicComparison comparison) : this(planet.ToText(), comparison?.PrimaryUserSign, comparison?.SecondaryUserSign) { }

    public CompareChartCellViewModel(string planet, string primaryUserSign, string secondaryUserSign) : base()
    {
        Planet = planet;
        
        // A null or empty sign shows Unknown and gets an empty image name, so ToZodiacImageName is
        // only called on a non-empty sign; the secondary sign follows the same rule.
        PrimaryZodiac = string.IsNullOrEmpty(primaryUserSign) ? Eldetec.Resources.Strings.Strings.Unknown : primaryUserSign;
        PrimaryZodiacImage = string.IsNullOrEmpty(primaryUserSign) ? string.Empty : primaryUserSign.ToZodiacImageName(true);

        SecondaryZodiac = string.IsNullOrEmpty(secondaryUserSign) ? Eldetec.Resources.Strings.Strings.Unknown : secondaryUserSign;
        SecondaryZodiacImage = string.IsNullOrEmpty(secondaryUserSign) ? string.Empty : secondaryUserSign.ToZodiacImageName(true);
    }
}
