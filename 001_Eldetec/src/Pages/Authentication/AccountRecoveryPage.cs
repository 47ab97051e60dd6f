/*
 * Page constructor that first loads its markup-defined controls, then calls SetBindingContext with
 * AccountRecoveryViewModel.
 */
using Eldetec.Controls;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Authentication;

namespace Eldetec.Pages.Authentication;

public partial class AccountRecoveryPage : BaseContentPage
{
    public AccountRecoveryPage()
    {
        InitializeComponent();
        // Runs after InitializeComponent, so the markup-created controls already exist when this
        // call happens.
        this.SetBindingContext<AccountRecoveryViewModel>();
    }
}
