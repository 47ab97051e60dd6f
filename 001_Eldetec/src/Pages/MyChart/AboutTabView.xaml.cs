namespace Eldetec.Pages.MyChart;

/// <summary>
/// The About tab of a chart point; its binding context (AboutTabViewModel) is handed down by the
/// detail page's lazy view.
/// </summary>
public partial class AboutTabView : ContentView
{
	public AboutTabView()
	{
		InitializeComponent();
	}
}
