/*
 * Connects the profile tab's Skia canvas to the bound view model's horoscope. Paint, pan, pinch
 * and tap handlers forward to _viewModel.Horoscope. A ZoomHoroscopeEvent subscription on the
 * canvas toggles IsExpanded, shifts First by half a step and repaints. Every handler does nothing
 * until OnBindingContextChanged stores a view model.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Controls;
using Eldetec.Events;
using Eldetec.Utilities.Constants;
using Eldetec.ViewModels.Dashboard;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;
using System.Reactive.Linq;
using static Eldetec.ViewModels.Dashboard.MyProfileTabViewModel;

namespace Eldetec.Pages.Dashboard;
public partial class MyProfileTabView : ContentView
{
    #region Fields

    private MyProfileTabViewModel? _viewModel;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the MyProfileTabView.
    /// </summary>
    public MyProfileTabView()
    {
        InitializeComponent();
        _ = CanvasView.Subscribe<ZoomHoroscopeEvent>(@event =>
        {
            // Ignore the event when no view model is bound, or when it carries IsFirst and the
            // expanded state already matches, so a repeated event does not shift First twice.
            if (_viewModel is null
                || (_viewModel.IsExpanded == @event.IsExpanded && @event.IsFirst.HasValue))
                return;

            _viewModel.IsExpanded = @event.IsExpanded;

            if (_viewModel.IsExpanded)
            {
                // Expanding subtracts 0.5 when IsFirst is true and adds 0.5 otherwise; collapsing
                // does the reverse. For example, First 0 expanded with IsFirst true becomes -0.5,
                // and collapsing with IsFirst true returns it to 0.
                _viewModel.First += @event.IsFirst.HasValue && @event.IsFirst.Value
                    ? -0.5
                    : 0.5;
            }
            else
            {
                _viewModel.First += @event.IsFirst.HasValue && @event.IsFirst.Value
                    ? 0.5
                    : -0.5;
                // Collapsing with IsFirst false or null can push First downward; it is clamped
                // here, so -0.5 minus 0.5 stays at -0.5.
                _viewModel.First = Math.Max(-0.5, _viewModel.First);
            }

            // Triggers OnHoroscopeViewPaintSurface so the canvas is drawn with the new state.
            CanvasView.InvalidateSurface();
        });
    }

    public static Task Navigate() => AppShell.Instance.GoToAsync(Routes.MyProfileRoute);

    #endregion

    #region Methods

    /// <summary>
    /// Called when the ViewModel is set.
    /// </summary>
    protected override void OnBindingContextChanged()
    {
        _viewModel = (MyProfileTabViewModel?)BindingContext;
        base.OnBindingContextChanged();
    }

    /// <summary>
    /// The SkCanvas painting surface.
    /// </summary>
    private void OnHoroscopeViewPaintSurface(
        object sender,
        SKPaintSurfaceEventArgs e) => _ = _viewModel?.Horoscope.Paint(e);

    /// <summary>
    /// The pan was updated.
    /// </summary>
    private void OnPanUpdated(object? sender, PanUpdatedEventArgs e) =>
        _ = _viewModel?.Horoscope.Pan(e);

    /// <summary>
    /// The pinch was updated.
    /// </summary>
    private void OnPinchUpdated(object? sender, PinchGestureUpdatedEventArgs e) =>
        _ = _viewModel?.Horoscope.Zoom(e.Scale, e.Status == GestureStatus.Running);

    private void OnTapped(object? sender, TappedEventArgs e) =>
        _viewModel?.Horoscope.ResetDisplayMarker();
    #endregion

}
