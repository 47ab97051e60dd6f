/*
 * Declares navigation by route string, with optional parameters and animation. It also switches
 * the root between the splash screen and the app shell.
 */
using Eldetec.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Eldetec.Services.Navigation
{
    public interface INavigationService
    {
        void SetSplash();

        void SetAppShell();

        Task PopToRootAsync(bool animate = true);

        Task GoToAsync(string route, bool animate = true);

        Task GoToAsync(string route, IDictionary<string, object> parameters, bool animate = true);

        /// <summary>
        /// These three generic lookups return a view model of type TViewModel, constrained to
        /// BaseViewModel. They check the last page, the current page or any page.
        /// </summary>
        TViewModel IsLastPage<TViewModel>() where TViewModel : BaseViewModel;

        TViewModel IsCurrentPage<TViewModel>() where TViewModel : BaseViewModel;

        TViewModel AnyPage<TViewModel>() where TViewModel : BaseViewModel;
    }
}
