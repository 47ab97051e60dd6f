/*
 * Builds the page's XAML layout, then calls SetBindingContext with AspectHelperViewModel, opting
 * out of the iOS safe-area and analytics settings through the base-page overrides.
 */
using Eldetec.ViewModels.MyChart;
using Eldetec.Utilities.Extensions;

namespace Eldetec.Pages.MyChart;

public partial class AspectHelperPage : BaseContentPage
{
    protected override bool UseSafeAreaForiOS => false;
    protected override bool IsAnalyticsEnabled => false;

	public AspectHelperPage()
	{
		InitializeComponent();

        this.SetBindingContext<AspectHelperViewModel>();
	}
}
