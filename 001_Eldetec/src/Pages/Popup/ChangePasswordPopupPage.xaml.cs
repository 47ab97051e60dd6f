/*
 * Loads the popup's XAML layout, then sets its binding context through SetBindingContext typed to
 * ChangePasswordPopupViewModel.
 */
using Eldetec.ViewModels.Popup;
using Eldetec.Utilities.Extensions;

namespace Eldetec.Pages.Popup;

public partial class ChangePasswordPopupPage : BasePopupPage
{
    public ChangePasswordPopupPage()
    {
        InitializeComponent();
        this.SetBindingContext<ChangePasswordPopupViewModel>();
    }
}
