/*
 * Loads the profile settings XAML, then passes ProfileSettingsViewModel to SetBindingContext for
 * this page.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.UserProfile;

namespace Eldetec.Pages.UserProfile;

public partial class ProfileSettingsPage : BaseContentPage
{
	public ProfileSettingsPage()
	{
		InitializeComponent();
		this.SetBindingContext<ProfileSettingsViewModel>();
	}
}
