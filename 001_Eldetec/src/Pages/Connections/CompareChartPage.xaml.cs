/*
 * Fills three fixed rows and a repeated item list with views from the same template method, then
 * sets a CompareChartViewModel as binding context, with iOS safe area and analytics turned off.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Connections;

namespace Eldetec.Pages.Connections;

public partial class CompareChartPage : BaseContentPage
{
    protected override bool UseSafeAreaForiOS { get { return false; } }
    protected override bool IsAnalyticsEnabled { get { return false; } }

    public CompareChartPage()
    {
        InitializeComponent();
        // Each row calls LoadDataTemplate separately, so each one gets its own view.
        foreach (var row in new[] { sunRow, moonRow, risingRow })
            row.Content = LoadDataTemplate();
        // The item template gets the method itself, so each list item builds its own view.
        BindableLayout.SetItemTemplate(itemsLayout, new DataTemplate(LoadDataTemplate));
        this.SetBindingContext<CompareChartViewModel>();
    }
}
