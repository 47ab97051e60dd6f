/*
 * Shows a connection-invite confirmation popup, handing the connection request and user flag to
 * its view model, with analytics off and back button ignored.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Connections;
using RGPopup.Maui.Pages;

namespace Eldetec.Pages.Connections;

public partial class ConfirmationInvitePopup : BasePopupPage
{
    protected override bool IsAnalyticsEnabled => false;

    public ConfirmationInvitePopup(Models.Request.ConnectionRequest connection, bool hasUser)
    {
        InitializeComponent();
        this.SetBindingContext<ConfirmationInviteViewModel>();
        if (BindingContext is ConfirmationInviteViewModel vm)
        {
            vm.HasUser = hasUser;
            vm.Connection = connection;
        }
    }
    protected override bool OnBackButtonPressed()
    {
        // Returning true marks the back press as handled, so it does not close the popup.
        return true;
    }
}
