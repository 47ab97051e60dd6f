/*
 * Builds the page from its XAML, attaches an EditChartViewModel through an extension, and returns
 * false for the base page's analytics and iOS safe-area flags.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Connections;

namespace Eldetec.Pages.Connections;

public partial class EditChartPage : BaseContentPage
{
    protected override bool IsAnalyticsEnabled => false;
    protected override bool UseSafeAreaForiOS => false;
    
    public EditChartPage()
    {
        InitializeComponent();
        this.SetBindingContext<EditChartViewModel>();
    }

    /// <summary>
    /// Empty and without a base call, so the base class's inset handling never runs for this page.
    /// </summary>
    protected override void OnSafeAreaInsetsChanged()
    {

    }
}
