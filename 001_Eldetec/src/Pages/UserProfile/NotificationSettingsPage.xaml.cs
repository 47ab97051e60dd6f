/*
 * Loads the notification settings XAML, then passes NotificationSettingsViewModel to
 * SetBindingContext for this page.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.UserProfile;

namespace Eldetec.Pages.UserProfile;

public partial class NotificationSettingsPage : BaseContentPage
{
	public NotificationSettingsPage()
	{
		InitializeComponent();
		this.SetBindingContext<NotificationSettingsViewModel>();
	}
}
