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
    /// <summary>
    /// Loads the detail view on first expansion only; later toggles reuse the loaded view, and
    /// collapsing never unloads it.
    /// </summary>
    private async void OnExpanded(object sender, CommunityToolkit.Maui.Core.ExpandedChangedEventArgs e) {
        if (e.IsExpanded) {
            Expander IsExpander = sender as Expander;
            if (IsExpander != null) {
                LazyView IsLazyView = IsExpander.Content as LazyView;
                if (IsLazyView != null && !IsLazyView.HasLazyViewLoaded) {
                    // The load gets a one-second cancellation window, after which the token is
                    // cancelled.
                    var TokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(1));
                    await IsLazyView.LoadViewAsync(TokenSource.Token);
                }
            }
        }
    }
}
