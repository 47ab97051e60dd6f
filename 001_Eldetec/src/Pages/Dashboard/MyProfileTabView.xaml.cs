/*
 * Shows a wheel chart drawn with SkiaSharp that the user can pinch to zoom, pan and tap to reset.
 * Gesture handlers share the scale and offset fields, and each one triggers a repaint of the
 * canvas. The paint handler applies those transforms first and then passes the drawing to the
 * helper. New chart content arrives from the view model through a callback that is wired in the
 * constructor.
 */
using Eldetec.Models;
using Eldetec.Models.Data;
using Eldetec.Utilities.Extensions;
using Eldetec.Utilities.Helpers;
using Eldetec.ViewModels.Dashboard;
using SkiaSharp;
using SkiaSharp.Views.Maui;

namespace Eldetec.Pages.Dashboard;

public partial class MyProfileTabView : ContentView
{
	public MyProfileTabViewModel ViewModel => BindingContext as MyProfileTabViewModel;

	private WheelChartContent _wheelChartContent;

    private float _currentScale = 1f;
    private float _maxScale = 2f;
    private float _zoomSpeedFactor = 0.25f;
    private float _deviceDiameter = (float)DeviceDisplay.MainDisplayInfo.Width;
    private SKPoint _lastPanPoint = new SKPoint(0, 0);
    private SKPoint _currentTranslation = new SKPoint(0, 0);
    private SKPoint _originTranslation = new SKPoint(0, 0);
    private SKPoint _pinchStartPoint = new SKPoint(0, 0);

    public MyProfileTabView()
    {
        InitializeComponent();
        this.SetBindingContext<MyProfileTabViewModel>();
        ViewModel.OnWheelChartUpdated = OnWheelChartUpdated;

        CanvasView.HeightRequest = CanvasView.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
    }
    private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
    {
        // Panning is ignored at scale 1, so an unzoomed chart stays put.
        if (_currentScale > 1)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // TotalX is cumulative since the gesture began and is in device-independent
                    // units. It is converted to pixels and added to the offset that was saved when
                    // the last pan ended.
                    _currentTranslation.X = _lastPanPoint.X + (float)e.TotalX * (float)DeviceDisplay.MainDisplayInfo.Density;
                    _currentTranslation.Y = _lastPanPoint.Y + (float)e.TotalY * (float)DeviceDisplay.MainDisplayInfo.Density;
                    CanvasView?.InvalidateSurface();
                    break;

                case GestureStatus.Completed:
                    // Saving the offset lets the next pan continue from here instead of jumping
                    // back.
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

                // ScaleOrigin is a fraction of the view, so 0.5 on a 400-wide canvas gives x =
                // 200.
                _pinchStartPoint =
                    new SKPoint(
                        (float)e.ScaleOrigin.X * (float)CanvasView.Width,
                        (float)e.ScaleOrigin.Y * (float)CanvasView.Height);
                break;

            case GestureStatus.Running:
                float prev = _currentScale;

                // The pinch is damped. A Scale of 1.4 becomes a factor of 1 + 0.4 × 0.25 = 1.1.
                float factor = ((float)e.Scale - 1) * _zoomSpeedFactor + 1;

                _currentScale *= factor;

                // Together with the next line, this clamps the scale to the range 1 to _maxScale.
                _currentScale = Math.Max(1, _currentScale);

                _currentScale = Math.Min(_maxScale, _currentScale);

                // For example, a pinch at x = 100 with the scale going from 1.0 to 1.1 gives x =
                // origin − 10.
                _currentTranslation.X = _originTranslation.X - _pinchStartPoint.X * (_currentScale - prev);
                _currentTranslation.Y = _originTranslation.Y - _pinchStartPoint.Y * (_currentScale - prev);

                CanvasView?.InvalidateSurface();
                break;
        }
    }
    private void OnTapped(object sender, EventArgs e)
    {
        ResetHoroscopeView();
    }
    private void OnHoroscopeViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
    {
        SKCanvas canvas = args.Surface.Canvas;

        canvas.Clear();

        // The final translate is pinch point × (scale − 1), so it is zero at scale 1.
        canvas.Translate(_currentTranslation.X, _currentTranslation.Y);
        canvas.Scale(_currentScale);
        canvas.Translate(
            -_pinchStartPoint.X * (_currentScale - 1),
            -_pinchStartPoint.Y * (_currentScale - 1));

        HoroscopeViewHelper.CreateChartBackground(args.Info, canvas, _deviceDiameter);
        // The returned radius places the intercepts. The chart may be null before the first
        // update.
        double outerSignsRadius = HoroscopeViewHelper.CreateOuterZodiacSigns(args.Info, canvas, _wheelChartContent?.Chart, _deviceDiameter);
        HoroscopeViewHelper.CreateOuterSignIntercepts(args.Info, canvas, _wheelChartContent?.SignIntercepts, outerSignsRadius);
        HoroscopeViewHelper.CreateInnerPlanetSigns(args.Info, canvas, _wheelChartContent, _deviceDiameter);
    }
    private void OnWheelChartUpdated(WheelChartContent wheelChartContent)
    {
        _wheelChartContent = wheelChartContent;
        ResetHoroscopeView();
    }

    private void ResetHoroscopeView()
    {
        // _pinchStartPoint is kept. At scale 1 it has no effect, because the paint offset
        // multiplies it by zero.
        _currentTranslation = new SKPoint(0, 0);
        _lastPanPoint = new SKPoint(0, 0);
        _currentScale = 1;
        CanvasView?.InvalidateSurface();
    }
}
