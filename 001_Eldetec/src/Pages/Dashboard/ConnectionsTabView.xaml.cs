/*
 * Builds the connections tab view from its XAML, then attaches a ConnectionsTabViewModel as its
 * binding context.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Dashboard;

namespace Eldetec.Pages.Dashboard;

public partial class ConnectionsTabView
{
    /// <summary>
    /// Returns null whenever the binding context is not a ConnectionsTabViewModel.
    /// </summary>
    public ConnectionsTabViewModel? ViewModel => BindingContext as ConnectionsTabViewModel;

    public ConnectionsTabView()
    {
        InitializeComponent();
        this.SetBindingContext<ConnectionsTabViewModel>();
    }
}
