/*
 * Switches the app's root page and drives Shell navigation. SetSplash and SetAppShell replace
 * Application.Current.MainPage, and the Shell-based methods need the shell that SetAppShell
 * installs. The three generic lookups read view models from page binding contexts and return null
 * when none matches.
 */
using Eldetec.Pages.Splash;
using Eldetec.ViewModels;

namespace Eldetec.Services.Navigation;

public class NavigationService : INavigationService
{
    public void SetSplash()
    {
        Application.Current.MainPage = new LoadingPage();
    }

    public void SetAppShell()
    {
        Application.Current.MainPage = new AppShell();
    }

    public Task GoToAsync(string route, bool animate = true)
    {
        // Shell unescapes a query value and then URL-decodes it again, turning an escaped "+" into a space.
        return Shell.Current.GoToAsync(route.Replace("%2B", "%252B"), animate);
    }

    public Task GoToAsync(string route, IDictionary<string, object> parameters, bool animate = true)
    {
        return Shell.Current.GoToAsync(route, animate, parameters);
    }

    public Task PopToRootAsync(bool animate = true)
    {
        return Shell.Current.Navigation.PopToRootAsync(animate);
    }

    public TViewModel IsLastPage<TViewModel>() where TViewModel : BaseViewModel
    {
        // Looks only at the topmost page on the navigation stack and returns its view model if it
        // is a TViewModel, otherwise null.
        return Shell.Current?.Navigation?.NavigationStack?.LastOrDefault()?.BindingContext as TViewModel ?? default(TViewModel);
    }

    public TViewModel IsCurrentPage<TViewModel>() where TViewModel : BaseViewModel
    {
        return Shell.Current?.CurrentPage?.BindingContext as TViewModel ?? default(TViewModel);
    }

    public TViewModel AnyPage<TViewModel>() where TViewModel : BaseViewModel
    {
        // Scans the stack from the bottom and returns the first binding context of the requested
        // type.
        return Shell.Current?.Navigation?.NavigationStack?.FirstOrDefault(x => x?.BindingContext is TViewModel)?.BindingContext as TViewModel ?? default(TViewModel);
    }
}
