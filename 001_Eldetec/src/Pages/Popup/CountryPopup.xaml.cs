/*
 * Popup page that turns off its base page's analytics flag and sets a CountryViewModel binding
 * context after loading its XAML.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Popup;

namespace Eldetec.Pages.Popup;

public partial class CountryPopup : BasePopupPage
{
    protected override bool IsAnalyticsEnabled => false;

    public CountryPopup()
    {
        InitializeComponent();
        this.SetBindingContext<CountryViewModel>();
    }
}
