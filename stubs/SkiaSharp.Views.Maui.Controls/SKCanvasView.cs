// Stand-in for SkiaSharp.Views.Maui's SKCanvasView and SKPaintSurfaceEventArgs, and the
// UseSkiaSharp builder extension. InvalidateSurface paints on an off-screen SKSurface of the view's size
// in device pixels (the view's size times the display density), as the real view's canvas is.
using SkiaSharp.Views.Maui;

namespace SkiaSharp.Views.Maui
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }
}

namespace SkiaSharp.Views.Maui.Controls
{
    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs>? PaintSurface;

        /// <summary>The image of the last paint; null before the first one.</summary>
        public SKImage? LastImage { get; private set; }

        public void InvalidateSurface()
        {
            // Nothing lays views out here: an unplaced view gets the size it requests, as its layout would give it.
            if (Width <= 0 && WidthRequest > 0 && HeightRequest > 0)
                Layout(new Rect(X, Y, WidthRequest, HeightRequest));
            var density = DeviceDisplay.Current.MainDisplayInfo.Density;
            var width = (int)Math.Round((Width > 0 ? Width : WidthRequest) * density);
            var height = (int)Math.Round((Height > 0 ? Height : HeightRequest) * density);
            if (width <= 0 || height <= 0)
                return;

            var info = new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            using var surface = SKSurface.Create(info);
            PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(surface, info));
            surface.Canvas.Flush();
            LastImage?.Dispose();
            LastImage = surface.Snapshot();
        }
    }
}

namespace SkiaSharp.Views.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseSkiaSharp(this MauiAppBuilder builder) => builder;
    }
}
