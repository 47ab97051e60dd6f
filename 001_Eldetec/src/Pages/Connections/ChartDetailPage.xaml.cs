/*
 * Hosts a carousel that the ViewModel can scroll through a delegate, which is attached only while
 * the page is visible. When the carousel returns to or leaves position 0, a foreground overlay
 * slides diagonally and fades, and the status bar color switches to match.
 */
using Eldetec.Resources.Strings;
using Eldetec.Services.Platform;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Connections;
using Maui.BindableProperty.Generator.Core;
using Microsoft.Extensions.DependencyInjection;

namespace Eldetec.Pages.Connections;

[XamlFilePath("Pages/Connections/ChartDetailPage.xaml")]
public partial class ChartDetailPage : BaseContentPage
{
    [AutoBindable(DefaultValue = "new GridLength(52d, GridUnitType.Absolute)")]
    private readonly GridLength _footerHeight;
    private readonly IPlatformService _platform;

    protected override bool UseSafeAreaForiOS => false;

    protected override bool IsAnalyticsEnabled => false;

    public ChartDetailPage()
    {
        InitializeComponent();
        this.SetBindingContext<ChartDetailViewModel>();
        _platform = App.ServiceProvider.GetService<IPlatformService>()!;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (BindingContext is ChartDetailViewModel viewModel)
        {
            // Routes the ViewModel's scroll requests to this carousel. OnDisappearing clears this,
            // so the ViewModel keeps no reference to a page that is not shown.
            viewModel.ScrollTo = ScrollTo;
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (BindingContext is ChartDetailViewModel viewModel)
        {
            viewModel.ScrollTo = default;
        }
    }

    /// <summary>
    /// Left empty so that changes to the safe area insets are ignored here.
    /// </summary>
    protected override void OnSafeAreaInsetsChanged()
    {
    }

    private void ScrollTo(int position)
    {
        carouselView.ScrollTo(position, animate: true);
    }

    private async void PositionChanged(object sender, PositionChangedEventArgs e)
    {
        // Back on the first item, the overlay starts at 0,0 and is shown after 400 ms. It then
        // fades out while v runs from 1 to 0, drifting toward the bottom-right corner. On a page
        // 400 wide, v=0.5 gives TranslationX 200. The overlay is hidden when the animation
        // finishes.
        if (e.CurrentPosition is 0)
        {
            foregroundView.TranslationX = 0;
            foregroundView.TranslationY = 0;

            await Task.Delay(400);

            foregroundView.IsVisible = true;

            _platform.SetStatusBarStyle(AppConstants.Blue100, true);

            var animation = new Animation(v =>
            {
                foregroundView.Opacity = v;
                foregroundView.TranslationX = Width + v * -Width;
                foregroundView.TranslationY = Height + v * -Height;
            }, 1, 0);

            animation?.Commit(this, nameof(PositionChanged), length: 600, easing: Easing.SinInOut, finished: (v, c) => foregroundView.IsVisible = false);
        }
        else if (e.PreviousPosition is 0)
        {
            // Leaving the first item, the overlay starts off the bottom-right corner and slides to
            // 0,0 while fading in. The status bar style changes only after the animation finishes.
            foregroundView.TranslationX = Width;
            foregroundView.TranslationY = Height;
            foregroundView.IsVisible = true;
            await Task.Delay(400);

            var animation = new Animation(v =>
            {
                foregroundView.Opacity = v;
                foregroundView.TranslationX = Width - v * Width;
                foregroundView.TranslationY = Height - v * Height;
            }, 0, 1);

            animation?.Commit(this, nameof(PositionChanged), length: 600, easing: Easing.SinInOut, finished: (v, c) =>
            {
                _platform.SetStatusBarStyle(AppConstants.Chartreuse300, true);
            });
        }
    }
}
