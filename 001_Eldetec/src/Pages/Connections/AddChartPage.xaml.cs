/*
 * Builds the page from its markup, binds an AddChartViewModel through an extension method, and
 * turns off analytics and iOS safe-area use.
 */
using Eldetec.ViewModels.Connections;
using Eldetec.Utilities.Extensions;

namespace Eldetec.Pages.Connections;

public partial class AddChartPage : BaseContentPage
{
    protected override bool IsAnalyticsEnabled => false;
    protected override bool UseSafeAreaForiOS => false;

    public AddChartPage()
	{
		InitializeComponent();
		this.SetBindingContext<AddChartViewModel>();
    }

    /// <summary>
    /// The empty body means inset changes cause no work on this page.
    /// </summary>
    protected override void OnSafeAreaInsetsChanged() { }
}
