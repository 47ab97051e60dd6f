/*
 * Popup page that binds the view model passed to its constructor and calls that view model's
 * InitAsync when it appears and its OnDissappearing when it disappears.
 */
using Eldetec.ViewModels.Popup;
using RGPopup.Maui.Pages;

namespace Eldetec.Pages.Popup;

public partial class EldetecMultiButtonPopupPage : PopupPage
{
    public EldetecMultiButtonPopupPage(EldetecMultiButtonPopupViewModel vm)
    {
        InitializeComponent();
		BindingContext = vm;
	}

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // The type check skips the call if BindingContext has been replaced by an object of
        // another type.
        if (BindingContext is EldetecMultiButtonPopupViewModel viewModel)
        {
            viewModel.InitAsync();
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (BindingContext is EldetecMultiButtonPopupViewModel viewModel)
        {
            viewModel.OnDissappearing();
        }
    }
}
