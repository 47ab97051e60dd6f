using Eldetec.Utilities.Constants;
using Maui.BindableProperty.Generator.Core;

namespace Eldetec.Controls;

/// <summary>
/// The navigation bar of the sign-up pages: TitleText is shown as the bar's Title, in the grey and
/// blue of those white pages.
/// </summary>
public partial class CustomNavigationView : NavigationBar
{
    [AutoBindable(OnChanged = nameof(UpdateTitle))] private readonly string _titleText;

    public CustomNavigationView()
    {
        TitleColor = AppConstants.SonicSilver;
        BackTintColor = AppConstants.ChetwodeBlue;
    }

    void UpdateTitle() => Title = TitleText;
}
