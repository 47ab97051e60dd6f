/*
 * Grid-based view whose expanders defer building lazy content until the user first expands them.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Eldetec.Controls;
using Eldetec.Pages.Dashboard.Cells;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Constants;
using Eldetec.ViewModels.Dashboard;
using Eldetec.ViewModels.Dashboard.Cells;

namespace Eldetec.Pages.Dashboard.Cells;

public partial class TransitView : Grid
{
    public TransitView()
	{
		InitializeComponent();
	}

    private async void OnExpanded(object sender, ExpandedChangedEventArgs e)
    {
        // Collapses, other senders, non-lazy content and already-loaded views are skipped, so
        // re-expanding does not reload.
        if (e.IsExpanded && sender is Expander { Content: LazyView lazyView } && !lazyView.HasLazyViewLoaded)
        {
            // Loading is cancelled if it takes longer than five seconds.
            CancellationTokenSource cts = new(TimeSpan.FromSeconds(5));
            await lazyView.LoadViewAsync(cts.Token);
        }
    }
}
