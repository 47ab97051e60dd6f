/*
 * Draws a zoomable, pannable wheel chart on a SkiaSharp canvas and keeps it in step with the view
 * model. While the page is shown, the view model's callback stores new chart content and resets
 * the view to scale 1 with no offset. Pinches change a shared scale clamped to 1–2 and adjust the
 * translation around the pinch point. Pans move the translation only while zoomed, and a tap
 * resets it. Each repaint applies translation and scale, then has HoroscopeViewHelper draw the
 * background, outer signs, intercepts and inner planets in that order.
 */
using Eldetec.Models.Data;
using Eldetec.Utilities.Extensions;
using Eldetec.Utilities.Helpers;
using Eldetec.ViewModels.Connections;
using Maui.BindableProperty.Generator.Core;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Eldetec.Pages.Connections;

public partial class ChartPage : BaseContentPage
{
    protected override bool UseSafeAreaForiOS => false;
    protected override bool IsAnalyticsEnabled => false;

    /// <summary>
    /// Grid row height for the canvas: 12 while it is hidden, or the canvas width once it becomes
    /// visible.
    /// </summary>
    [AutoBindable(DefaultValue = "new GridLength(12)")] private readonly GridLength _canvasHeight;
    private WheelChartContent _wheelChartContent;

    public ChartViewModel ViewModel => BindingContext as ChartViewModel;

    #region For use with pan and pinch gestures

    /// <summary>
    /// Canvas width in pixels, recorded on every paint; it stays -1 until the first paint.
    /// </summary>
    private float _diameter = -1;
    private float _maxScale = 2;
    private float _currentScale = 1f;
    /// <summary>
    /// Share of each pinch change that is applied; a gesture Scale of 1.4 gives a factor of 1 + 0.4
    /// × 0.25 = 1.1.
    /// </summary>
    private float _zoomSpeedFactor = 0.25f;
    private SKPoint _lastPanPoint = new SKPoint(0f, 0f);
    private SKPoint _currentTranslation = new SKPoint(0f, 0f);
    private SKPoint _originTranslation = new SKPoint(0f, 0f);
    private SKPoint _pinchStartPoint = new SKPoint(0f, 0f);

    #endregion

    public ChartPage()
	{
		InitializeComponent();

        this.SetBindingContext<ChartViewModel>();

        // Width in device-independent units, so the canvas spans the screen; the height is that
        // width plus 72.
        canvasView.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
        canvasView.HeightRequest = canvasView.WidthRequest + 72;
    }

    protected override void OnAppearing()
    {
        // Set on appearing and cleared on disappearing, so chart updates reach this page only
        // while it is shown.
        ViewModel.OnWheelChartUpdated = OnWheelChartUpdated;
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        ViewModel.OnWheelChartUpdated = null;
    }

    protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        // A bottom inset is moved onto the container and footer and removed from the page. Setting
        // Padding re-enters this method with Bottom 0, so the branch runs only once.
        if (propertyName == PaddingProperty.PropertyName)
        {
            if (Padding.Bottom > 0)
            {
                container.Padding = new Thickness(0, 0, 0, footer.HeightRequest + Padding.Bottom);
                footer.Margin = new Thickness(16, 0, 16, Padding.Bottom);
                Padding = new Thickness(0, Padding.Top, 0, 0);
            }
        }
    }

    private void CanvasView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == IsVisibleProperty.PropertyName)
        {
            CanvasHeight = canvasView.IsVisible ? new GridLength(canvasView.WidthRequest) : new GridLength(12);

            // Once a paint has measured a positive diameter, a visibility change only resizes the
            // row and does not repaint.
            if (_diameter > 0)
                return;

            canvasView?.InvalidateSurface();
        }
    }

    #region Gestures

    private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
    {
        // At scale 1 pans are ignored, so the unzoomed chart stays in place.
        if (_currentScale > 1f)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    _lastPanPoint = new SKPoint(_currentTranslation.X, _currentTranslation.Y);
                    break;
                case GestureStatus.Running:
                    // TotalX and TotalY are device-independent, so they are multiplied by density
                    // to match the canvas's pixel translation.
                    _currentTranslation.X = _lastPanPoint.X + (float)e.TotalX * (float)DeviceDisplay.MainDisplayInfo.Density;
                    _currentTranslation.Y = _lastPanPoint.Y + (float)e.TotalY * (float)DeviceDisplay.MainDisplayInfo.Density;

                    canvasView?.InvalidateSurface();
                    break;
                case GestureStatus.Completed:

                    _lastPanPoint = new SKPoint(_currentTranslation.X, _currentTranslation.Y);

                    break;
            }
        }
    }

    private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
    {
        switch (e.Status)
        {
            case GestureStatus.Started:

                _originTranslation = _currentTranslation;
                _pinchStartPoint = new SKPoint((float)e.ScaleOrigin.X * (float)canvasView.Width, (float)e.ScaleOrigin.Y * (float)canvasView.Height);
                break;

            case GestureStatus.Running:

                var startScale = _currentScale;

                float scaleDelta = (float)e.Scale - 1;

                var scaleFactor = 1f + (scaleDelta * _zoomSpeedFactor);

                // Scale the content
                _currentScale *= scaleFactor;
                _currentScale = Math.Max(1f, _currentScale);
                _currentScale = Math.Min(_maxScale, _currentScale);

                // The translation shifts by the pinch point times the scale change. With a start
                // point x of 100 and a scale going from 1 to 1.1, X drops by 10 from its value at
                // the pinch start.
                _currentTranslation.X = _originTranslation.X - _pinchStartPoint.X * (_currentScale - startScale);
                _currentTranslation.Y = _originTranslation.Y - _pinchStartPoint.Y * (_currentScale - startScale);

                canvasView?.InvalidateSurface();
                break;
        }
    }

    private void OnTapped(object sender, EventArgs e)
    {
        ResetHoroscopeView();
    }

    #endregion
    
    private void OnHoroscopeViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
    {
        SKCanvas canvas = args.Surface.Canvas;

        canvas.Clear();
        // The order matters: translate, scale, then offset by the pinch point times (scale − 1),
        // which is zero at scale 1.
        canvas.Translate(_currentTranslation.X, _currentTranslation.Y);
        canvas.Scale(_currentScale);
        canvas.Translate(-_pinchStartPoint.X * (_currentScale - 1), -_pinchStartPoint.Y * (_currentScale - 1));

        _diameter = (float)(canvasView.Width * DeviceDisplay.MainDisplayInfo.Density);

        // The view has no width yet, so nothing is drawn.
        if (_diameter <= 0)
            return;

        HoroscopeViewHelper.CreateChartBackground(args.Info, canvas, _diameter);

        // Returns the space the outer ring used, and the intercepts are placed with it.
        double outerSignSpace = HoroscopeViewHelper.CreateOuterZodiacSigns(
             args.Info, canvas, _wheelChartContent?.Chart, _diameter);

        HoroscopeViewHelper.CreateOuterSignIntercepts(
            args.Info, canvas, _wheelChartContent?.SignIntercepts, outerSignSpace);

        HoroscopeViewHelper.CreateInnerPlanetSigns(
            args.Info, canvas, _wheelChartContent, _diameter);
    }

    private void OnWheelChartUpdated(WheelChartContent wheelChartContent)
    {
        _wheelChartContent = wheelChartContent;
        ResetHoroscopeView();
    }
    private void ResetHoroscopeView()
    {
        // The pinch start point is kept, but at scale 1 its offset in the paint handler is zero.
        _currentTranslation = new SKPoint(0f, 0f);
        _lastPanPoint = new SKPoint(0f, 0f);
        _currentScale = 1f;
        canvasView?.InvalidateSurface();
    }
}
