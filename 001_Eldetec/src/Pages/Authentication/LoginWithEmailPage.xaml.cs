/*
 * Builds the page's XAML-defined controls, then sets a LoginWithEmailViewModel as its binding
 * context.
 */
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Authentication;

namespace Eldetec.Pages.Authentication;

public partial class LoginWithEmailPage : BaseContentPage
{
    public LoginWithEmailPage()
    {
        InitializeComponent();
        // Runs after InitializeComponent, so the XAML bindings already exist when the context
        // arrives.
        this.SetBindingContext<LoginWithEmailViewModel>();
    }
}
