/*
 * Code-behind for a XAML-defined content view whose only code is a constructor that builds the
 * markup's controls.
 */
using Eldetec.Resources.Strings;
using Eldetec.ViewModels.Connections;
using Eldetec.ViewModels.Connections.Cells;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Layouts;

namespace Eldetec.Pages.Connections.Cells;

public partial class CompareChartPlainCell : ContentView
{
    public CompareChartPlainCell()
    {
        // Must run first in the constructor, since the markup's named elements stay null until it
        // does.
        InitializeComponent();
    }
}
