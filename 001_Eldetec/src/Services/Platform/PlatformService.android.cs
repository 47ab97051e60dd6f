using System.Threading.Tasks;
using Android.OS;
using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using Window = Android.Views.Window;

namespace Eldetec.Services.Platform;

public partial class PlatformService
{
	private async void PlatformSetStatusBarColor(Color color, bool darkStatusBarTint)
	{
		// Status bar colouring requires API 21 or later.
		if ((int)Build.VERSION.SdkInt < 21)
			return;

		var window = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity?.GetCurrentWindow();
		if (window is null)
			return;
		window.ClearFlags(Android.Views.WindowManagerFlags.TranslucentStatus);
		window.AddFlags(Android.Views.WindowManagerFlags.DrawsSystemBarBackgrounds);

		//For making the text of the status more visible with a dark status bar color, otherwise what you do is just setting the dark mode instead of a custom one
		if ((int)Build.VERSION.SdkInt >= 23)
		{
			// The short delay lets the window settle before the inset appearance is applied.
			await Task.Delay(50);

			// True gives dark status bar icons, suited to a light background colour.
			global::AndroidX.Core.View.WindowCompat.GetInsetsController(window, window.DecorView).AppearanceLightStatusBars = darkStatusBarTint;
		}

		window.SetStatusBarColor(color.ToPlatform());
	}

}
