/*
 * Builds the page from its XAML, attaches an EditAccountSettingsViewModel as binding context
 * through the SetBindingContext extension, and turns analytics off for it.
 */
using Eldetec.ViewModels.UserProfile;
using Eldetec.Utilities.Extensions;
using Eldetec.Controls;

namespace Eldetec.Pages.UserProfile;

public partial class EditAccountSettingsPage : BaseContentPage
{
	protected override bool IsAnalyticsEnabled => false;
	
	public EditAccountSettingsPage()
	{
		InitializeComponent();
		this.SetBindingContext<EditAccountSettingsViewModel>();
	}
}
