/*
 * A page that opts out of the base page's iOS safe-area and analytics behaviour and binds itself
 * to an AppUpdateViewModel.
 */
using Eldetec.Controls;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Shared;

namespace Eldetec.Pages.Shared;

public partial class AppUpdatePage : BaseContentPage
{
	protected override bool UseSafeAreaForiOS => false;
	protected override bool IsAnalyticsEnabled => false;

	public AppUpdatePage()
	{
		InitializeComponent();
		this.SetBindingContext<AppUpdateViewModel>();
	}
}
