/*
 * Page code-behind that builds its XAML UI, then calls SetBindingContext with
 * MyChartDetailViewModel; IsAnalyticsEnabled returns false.
 */
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.MyChart;

namespace Eldetec.Pages.MyChart;

public partial class MyChartDetailPage : BaseContentPage
{
    protected override bool IsAnalyticsEnabled => false;

    public MyChartDetailPage()
    {
        InitializeComponent();
        // Comes after InitializeComponent so the XAML-declared elements exist before the binding
        // context is set.
        this.SetBindingContext<MyChartDetailViewModel>();
    }
}
