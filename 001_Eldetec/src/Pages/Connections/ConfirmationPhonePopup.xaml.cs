/*
 * Popup that binds a ConfirmationPhoneViewModel, hands it the constructor's screen value, and
 * ignores the back button.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Connections;

namespace Eldetec.Pages.Connections;

public partial class ConfirmationPhonePopup : BasePopupPage
{
    protected override bool IsAnalyticsEnabled => false;

    public ConfirmationPhonePopup(string screen = "")
    {
        InitializeComponent();
        this.SetBindingContext<ConfirmationPhoneViewModel>();
        // If the binding context isn't this view model type, the cast yields null and Screen stays
        // unset.
        var vm = BindingContext as ConfirmationPhoneViewModel;
        if (vm != null)
        {
            vm.Screen = screen;
        }
    }

    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press as handled, so it doesn't close the popup.
        return true;
    }
}
