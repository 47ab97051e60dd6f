/*
 * Exposes the weather tab's binding context as its typed view model.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Response;
using Eldetec.Utils;
using Eldetec.ViewModels.Dashboard;
using Eldetec.ViewModels.Dashboard.Cells;

namespace Eldetec.Pages.Dashboard;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class WeatherTabView : ContentView
{
    /// <summary>
    /// Null when BindingContext is unset or holds another type.
    /// </summary>
    public WeatherTabViewModel? ViewModel => BindingContext as WeatherTabViewModel;
}
