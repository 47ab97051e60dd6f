/*
 * Builds the template for planet cells in the profile tab: each item gets a new PlanetCell whose
 * command is bound to the PlanetCommand of the nearest ancestor MyProfileTabViewModel.
 */
using CommunityToolkit.Maui.Converters;
using Eldetec.Interfaces;
using Eldetec.Pages.Dashboard.Cells;
using Eldetec.Pages.Posts;
using Eldetec.Pages.Settings;
using Eldetec.ViewModels.Dashboard;
using Microsoft.Maui.Controls;

namespace Eldetec.Pages.Dashboard
{
    public partial class MyProfileTabView : ContentView
    {
        private static DataTemplate CreatePlanetCellTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new PlanetCell();
                // The cell's own binding context is its item, so the command must come from an
                // ancestor's binding context.
                var source = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(MyProfileTabViewModel));
                cell.SetBinding(PlanetCell.CommandProperty, new Binding("PlanetCommand", source: source));
                return cell;
            });
        }
    }

}
