/*
 * Builds the page from its XAML, attaches a ConnectionPaywallViewModel as its binding source, and
 * opts out of the iOS safe area, analytics and the status bar.
 */
using CommunityToolkit.Maui.Views;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Subscriptions;
using Eldetec.Resources.Strings;

namespace Eldetec.Pages.Subscriptions;

public partial class ConnectionPaywallPage : BaseContentPage
{
	public ConnectionPaywallPage()
	{
		InitializeComponent();
		// Runs after InitializeComponent, so the XAML elements exist before the view model is
		// attached.
		this.SetBindingContext<ConnectionPaywallViewModel>();
	}

	protected override bool UseSafeAreaForiOS => false;

	protected override bool IsAnalyticsEnabled => false;

	protected override bool StatusBarHidden => true;
}
