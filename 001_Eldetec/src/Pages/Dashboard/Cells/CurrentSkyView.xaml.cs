using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;

namespace Eldetec.Pages.Dashboard.Cells;

/// <summary>
/// Body of a current-sky cell: the texts, the collapse chevron and the house section, which loads
/// on its first expand.
/// </summary>
public partial class CurrentSkyView : StackLayout
{
    public CurrentSkyView()
    {
        InitializeComponent();
    }

    private async void OnExpanded(object sender, ExpandedChangedEventArgs e)
    {
        if (e.IsExpanded && sender is Expander { Content: LazyView lazyView } && !lazyView.HasLazyViewLoaded)
            await lazyView.LoadViewAsync(new CancellationTokenSource(TimeSpan.FromSeconds(1)).Token);
    }
}
