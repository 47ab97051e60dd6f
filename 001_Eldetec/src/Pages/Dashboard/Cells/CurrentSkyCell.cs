/*
 * Defers building an expander's content in this dashboard cell until the user first expands it.
 */
namespace Eldetec.Pages.Dashboard.Cells;
using System;
using System.Threading;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Layouts;

public partial class CurrentSkyCell : Microsoft.Maui.Controls.Border {
    public CurrentSkyCell() {
        InitializeComponent();
    }
    private async void OnExpanded(object sender, CommunityToolkit.Maui.Core.ExpandedChangedEventArgs e) {
        // Collapsing is ignored, since only expansion needs content.
        if (e.IsExpanded) {
            Expander expander = sender as Expander;
            if (expander != null) {
                LazyView lazyView = expander.Content as LazyView;
                // Skips content that is not a LazyView or has already loaded, so later expansions
                // do not rebuild it.
                if (lazyView != null && !lazyView.HasLazyViewLoaded) {
                    // The token cancels after one second, limiting how long the load is awaited.
                    var tokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(1));
                    await lazyView.LoadViewAsync(tokenSource.Token);
                }
            }
        }
    }
}
