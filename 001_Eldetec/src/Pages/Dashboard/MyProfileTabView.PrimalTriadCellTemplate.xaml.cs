/*
 * Builds a transparent profile tab view and a template whose 280-wide cells bind their command to
 * an ancestor view model.
 */
using Eldetec.Pages.Dashboard.Cells;
using Eldetec.ViewModels.Dashboard;

namespace Eldetec.Pages.Dashboard;

public partial class MyProfileTabView : ContentView
{
    public MyProfileTabView()
    {
        InitializeComponent();

        // Set after InitializeComponent, so it overrides any background the XAML assigns.
        BackgroundColor = Colors.Transparent;
    }

    private static DataTemplate CreatePrimalTriadTemplate()
    {
        return new DataTemplate(() =>
        {
            var cell = new PrimalTriadCell
            {
                WidthRequest = 280
            };

            // The ancestor lookup lets each item cell reach PlanetCommand on MyProfileTabViewModel
            // instead of its own item context.
            cell.SetBinding(
                PrimalTriadCell.CommandProperty,
                new Binding(
                    "PlanetCommand",
                    source: new RelativeBindingSource(
                        RelativeBindingSourceMode.FindAncestorBindingContext,
                        typeof(MyProfileTabViewModel))));

            return cell;
        });
    }
}
