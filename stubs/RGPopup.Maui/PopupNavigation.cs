// Stand-in for RGPopup.Maui's popup navigation: IPopupNavigation, PopupNavigation.Instance (a stack
// of shown popups) and the UseMauiRGPopup builder extension.
using Microsoft.Extensions.DependencyInjection;
using RGPopup.Maui.Contracts;
using RGPopup.Maui.Pages;

namespace RGPopup.Maui.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);
    }
}

namespace RGPopup.Maui.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();
    }

    internal sealed class PopupNavigationImpl : IPopupNavigation
    {
        private readonly List<PopupPage> _stack = new();
        private readonly HashSet<PopupPage> _parentedHere = new();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (_stack) return _stack.ToArray(); }
        }

        /// <summary>
        /// The animate flag is ignored and nothing is drawn: the page only joins the stack, gets
        /// the first window as Parent if it has none, and receives SendAppearing, whereas the real
        /// service renders it over the app.
        /// </summary>
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            ArgumentNullException.ThrowIfNull(page);
            lock (_stack)
            {
                if (_stack.Contains(page))
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                _stack.Add(page);

                // Hosted in the window (as the real popups are drawn over it), so Window, app
                // resources and the dispatcher resolve; the window gives no binding context.
                var host = (Element?)Application.Current?.Windows.FirstOrDefault() ?? Application.Current;
                if (page.Parent is null && host is not null)
                {
                    page.Parent = host;
                    _parentedHere.Add(page);
                }
            }

            Console.WriteLine($"popup shown: {page.GetType().Name}");
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (_stack)
            {
                if (_stack.Count == 0)
                    throw new InvalidOperationException("No Page in PopupStack");
                page = _stack[^1];
                _stack.RemoveAt(_stack.Count - 1);
            }

            page.SendDisappearing();
            Console.WriteLine($"popup closed: {page.GetType().Name}");
            lock (_stack)
            {
                if (_parentedHere.Remove(page))
                    page.Parent = null;
            }
            return Task.CompletedTask;
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (PopupStack.Count > 0)
                await PopAsync(animate);
        }
    }
}

namespace RGPopup.Maui.Extensions
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseMauiRGPopup(this MauiAppBuilder builder)
        {
            builder.Services.AddSingleton(RGPopup.Maui.Services.PopupNavigation.Instance);
            return builder;
        }
    }
}
