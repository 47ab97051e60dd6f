namespace Eldetec.Pages.Connections.Cells;

/// <summary>
/// The "about" page of a connection's chart detail carousel: sign and house readings as expandable
/// cells.
/// </summary>
public partial class AboutChartCell : ContentView
{
    public AboutChartCell()
    {
        InitializeComponent();
    }
}
