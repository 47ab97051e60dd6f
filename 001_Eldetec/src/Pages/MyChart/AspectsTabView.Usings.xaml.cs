using CommunityToolkit.Maui.Behaviors;
using Eldetec.Controls;
using Eldetec.Pages;
using Eldetec.Pages.MyChart.Cells;
using Eldetec.Utilities.Constants;
using Eldetec.ViewModels.MyChart;
using Eldetec.ViewModels.MyChart.Cells;
using Microsoft.Maui.Controls;

namespace Eldetec.Pages.MyChart;

public partial class AspectsTabView : ContentView {
}
