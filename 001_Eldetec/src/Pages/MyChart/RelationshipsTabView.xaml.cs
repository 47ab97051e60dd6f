/*
 * Code-behind for a MAUI content view that adds no logic of its own; its constructor only builds
 * the XAML-declared layout.
 */
using FFImageLoading.Maui;
using Eldetec.Controls;
using Eldetec.Pages.MyChart.Cells;
using Eldetec.ViewModels.MyChart.Cells;
using Microsoft.Maui.Controls.Shapes;
using CommunityToolkit.Mvvm.Messaging;
using Eldetec.ViewModels.MyChart;

namespace Eldetec.Pages.MyChart;

public partial class RelationshipsTabView : ContentView
{
	public RelationshipsTabView()
	{
		// Builds the view's XAML element tree; without this call the view renders empty.
		this.InitializeComponent();

	}
}
