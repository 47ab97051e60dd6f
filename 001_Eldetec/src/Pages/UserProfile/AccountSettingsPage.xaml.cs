using Eldetec.ViewModels.UserProfile;

using Eldetec.Utilities.Extensions;

namespace Eldetec.Pages.UserProfile;

/// <summary>
/// The XAML code behind for the Account Settings Page.
/// </summary>
public partial class AccountSettingsPage : BaseContentPage
{
	/// <summary>
	/// Constructor for the Account Settings Page.
	/// </summary>
	public AccountSettingsPage()
	{
		// InitializeComponent must run first so the XAML's compiled bindings exist before the
		// binding context is assigned.
		InitializeComponent();
		this.SetBindingContext<AccountSettingsViewModel>();
	}
}
