/*
 * Code-behind for the profile photo registration page, pairing its XAML layout with
 * ProfilePhotoRegistrationViewModel.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Authentication;

namespace Eldetec.Pages.Authentication;

public partial class ProfilePhotoRegistrationPage : BaseContentPage
{
    #region Constructor

    public ProfilePhotoRegistrationPage()
    {
        InitializeComponent();
        // Runs after InitializeComponent, so the XAML-built controls exist before the binding
        // context is set.
        this.SetBindingContext<ProfilePhotoRegistrationViewModel>();
    }

    #endregion
}
