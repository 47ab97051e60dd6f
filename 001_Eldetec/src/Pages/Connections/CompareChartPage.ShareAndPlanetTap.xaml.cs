/*
 * Binds the page to the compare-chart view model taken from navigation and builds a share image
 * from the chart button view. Standard's scale events animate that button, and a planet tap flips
 * the planet's outlined or filled form, then reloads the chart.
 */
using Eldetec.Custom.Abstraction;
using Eldetec.Services.Abstraction;
using Eldetec.ViewModels.Connections;

namespace Eldetec.Pages.Connections;

public partial class CompareChartPage : BaseContentPage
{
    public CompareChartPage(INavigation navigation, IShareService shareService)
        : base(navigation[typeof(CompareChartViewModel)])
    {
        InitializeComponent();
        BindingContext = navigation[typeof(CompareChartViewModel)];

        OnScreenTap(ChartDetailsScrollView, SwipeDirection.Up, SwipeDirection.Down);
        ExportImage = shareService.CreateImageProvider(CompareChartButtonView.ToTunableImage());
        
        Standard.ItemScale += (_, scale) => CompareChartButtonView.ButtonScaleTo(scale, 150U);
        
        Standard.ItemTap += async(_, planet) =>
        {
            if (BindingContext is not CompareChartViewModel viewModel) return;

            // Planets with no model in the view model are ignored.
            if (viewModel[planet] is { } model)
            {
                // Anything not outlined becomes outlined, so repeated taps alternate between the
                // two forms.
                model.Planet = 
                    model.Planet is IOutlined 
                        ? model.Planet.ToFilled() 
                        : model.Planet.ToOutlined();

                await viewModel.ReloadTheChart();
            }
        };
    }
}
