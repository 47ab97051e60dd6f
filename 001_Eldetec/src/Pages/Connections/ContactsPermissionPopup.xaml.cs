/*
 * Popup page that builds its XAML, binds to a ContactsPermissionViewModel and switches analytics
 * off.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Connections;

namespace Eldetec.Pages.Connections;

public partial class ContactsPermissionPopup : BasePopupPage
{
    public ContactsPermissionPopup()
    {
        InitializeComponent();
        // Called after InitializeComponent, once the XAML-built elements exist.
        this.SetBindingContext<ContactsPermissionViewModel>();
    }

    protected override bool IsAnalyticsEnabled => false;
}
