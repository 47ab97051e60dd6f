/*
 * A stack layout whose child views are declared in its paired XAML markup.
 */
using Eldetec.Utilities;
using Eldetec.ViewModels.Dashboard;
using Eldetec.ViewModels.Dashboard.Cells;
using Microsoft.Maui.Controls;

namespace Eldetec.Pages.Dashboard.Cells;

public partial class TransitHouseView : StackLayout
{
    public TransitHouseView()
    {
        // Without this call the children declared in XAML are never created and the layout stays
        // empty.
        InitializeComponent();
    }
}
