/*
 * Loads the paywall XAML, then passes EarlyBirdPaywallViewModel to SetBindingContext for this
 * page.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Subscriptions;

namespace Eldetec.Pages.Subscriptions;

public partial class EarlyBirdPaywallPage : BaseContentPage
{
	public EarlyBirdPaywallPage()
	{
		InitializeComponent();
		this.SetBindingContext<EarlyBirdPaywallViewModel>();
	}
}
