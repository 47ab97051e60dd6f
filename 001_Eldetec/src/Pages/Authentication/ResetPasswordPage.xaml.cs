/*
 * Code-behind for the reset-password page: it builds the XAML-defined UI, then sets a
 * ResetPasswordViewModel as its binding context.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Authentication;

namespace Eldetec.Pages.Authentication;

public partial class ResetPasswordPage : BaseContentPage
{
    public ResetPasswordPage()
    {
        InitializeComponent();
        this.SetBindingContext<ResetPasswordViewModel>();
    }
}
