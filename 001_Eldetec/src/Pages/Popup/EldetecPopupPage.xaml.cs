/*
 * A popup page that takes its view model through the constructor, starts the view model's
 * initialisation whenever the page appears, and notifies it when the page disappears.
 */
using Eldetec.ViewModels;
using Eldetec.ViewModels.Popup;

namespace Eldetec.Pages.Popup
{
	public partial class EldetecPopupPage : RGPopup.Maui.Pages.PopupPage
	{
		public EldetecPopupPage(EldetecPopupViewModel vm)
		{
			InitializeComponent();
			BindingContext = vm;
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// If the BindingContext has been replaced by another type, this check skips
			// initialisation.
			if (BindingContext is EldetecPopupViewModel vm)
			{
				vm.InitAsync();
			}
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			
			if (BindingContext is EldetecPopupViewModel vm)
			{
				vm.OnDissappearing();
			}
		}
	}
}
