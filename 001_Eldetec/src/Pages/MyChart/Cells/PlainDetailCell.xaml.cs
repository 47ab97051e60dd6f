/*
 * A Frame whose contents come from its XAML markup, compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace Eldetec.Pages.MyChart.Cells;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PlainDetailCell : Frame
{
    public PlainDetailCell()
    {
        // Builds the children declared in markup; without it the frame stays empty.
        InitializeComponent();
    }
}
