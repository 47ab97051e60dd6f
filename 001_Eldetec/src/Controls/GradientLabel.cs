using Maui.BindableProperty.Generator.Core;

namespace Eldetec.Controls;

public partial class GradientLabel : Label
{
    /// <summary>
    /// The attribute has a source generator build a bindable property from this field; DefaultValue
    /// is a code expression written as a string.
    /// </summary>
    [AutoBindable(DefaultValue = "Eldetec.Utilities.Constants.AppConstants.VenetianRed")]
    private readonly Color _startColor;

    /// <summary>
    /// Same pattern, defaulting to the end color constant.
    /// </summary>
    [AutoBindable(DefaultValue = "Eldetec.Utilities.Constants.AppConstants.ChateauGreen")]
    private readonly Color _endColor;
}
