/*
 * Code-behind for a MAUI content view whose layout is compiled XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Eldetec.Pages.MyChart;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AspectsTabView : ContentView
{
	public AspectsTabView()
	{
		// Builds the XAML-declared child elements, so they exist after construction.
		InitializeComponent();
	}
}
