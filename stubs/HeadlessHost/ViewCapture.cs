// Stands in for the renderer's capture of a view behind MAUI's ViewExtensions.CaptureAsync(IView),
// which the Daily cards' share icons call. Nothing renders on this host and MAUI answers null there,
// so the served Lib.Harmony puts in front of it a plain blank picture of the view's size (its frame
// where it has been laid out, else a small fixed size), encoded by SkiaSharp as PNG or JPEG as asked.
// It draws nothing of the view's content.
using HarmonyLib;
using Microsoft.Maui;
using Microsoft.Maui.Media;
using SkiaSharp;

namespace HeadlessHost;

static class ViewCapture
{
    /// <summary>The picture's size, in pixels, of a view that has not been laid out.</summary>
    const int UnlaidSize = 64;

    internal static void Patch() =>
        new Harmony("HeadlessHost.ViewCapture").Patch(typeof(Microsoft.Maui.ViewExtensions).GetMethod(nameof(Microsoft.Maui.ViewExtensions.CaptureAsync), [typeof(IView)]),
            new HarmonyMethod(typeof(ViewCapture), nameof(Capture)));

    static bool Capture(IView view, ref Task<IScreenshotResult> __result)
    {
        var frame = view.Frame;
        var laidOut = frame.Width > 0 && frame.Height > 0;
        __result = Task.FromResult<IScreenshotResult>(new BlankPicture(
            laidOut ? (int)Math.Ceiling(frame.Width) : UnlaidSize, laidOut ? (int)Math.Ceiling(frame.Height) : UnlaidSize));
        return false;
    }

    sealed class BlankPicture(int width, int height) : IScreenshotResult
    {
        public int Width => width;
        public int Height => height;

        public async Task<Stream> OpenReadAsync(ScreenshotFormat format = ScreenshotFormat.Png, int quality = 100)
        {
            var stream = new MemoryStream();
            await CopyToAsync(stream, format, quality);
            stream.Position = 0;
            return stream;
        }

        public Task CopyToAsync(Stream destination, ScreenshotFormat format = ScreenshotFormat.Png, int quality = 100)
        {
            using var bitmap = new SKBitmap(width, height);
            bitmap.Erase(SKColors.White);
            using var data = bitmap.Encode(format == ScreenshotFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png, quality);
            data.SaveTo(destination);
            return Task.CompletedTask;
        }
    }
}
