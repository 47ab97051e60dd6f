/*
 * A dashboard cell that builds its expander's lazily loaded content on the first expansion instead
 * of at creation, giving that load one second to finish.
 */
using CommunityToolkit.Maui.Core;
using Eldetec.ViewModels.Dashboard.Cells;

namespace Eldetec.Pages.Dashboard.Cells;

public partial class TransitCell : Border
{
    public TransitCell()
    {
        InitializeComponent();
    }

    private async void OnExpanded(object sender, ExpandedChangedEventArgs e)
    {
        if (e.IsExpanded)
        {
            if (sender is CommunityToolkit.Maui.Views.Expander expander)
            {
                // The loaded flag limits loading to the first expansion; collapsing and expanding
                // again reuses the view.
                if (expander.Content is CommunityToolkit.Maui.Views.LazyView lazyView && !lazyView.HasLazyViewLoaded)
                {
                    // The token cancels after one second, so a slow load is abandoned.
                    var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(1));
                    await lazyView.LoadViewAsync(cancellationTokenSource.Token);
                }
            }
        }
    }
}
