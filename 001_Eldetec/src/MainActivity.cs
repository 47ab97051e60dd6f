/*
 * Hosts the app's Android activity. It sets up Firebase and the media plugin at creation and
 * passes matching app links to a link handler, whose callback forwards the resolved long URL to
 * the app. It hands activity results to the media plugin first, and stops parent views from taking
 * over touches on Skia canvases.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Firebase;
using Eldetec.Extensions;
using Microsoft.Maui;
using Microsoft.Maui.Platform;
using NativeMedia;
using System;
using System.Linq;
using AndroidX.AppCompat.App;
using LormeMex.Maui;

namespace Eldetec;

/// <summary>
/// SingleTask sends a link that arrives while the activity runs to OnNewIntent rather than to a new
/// instance. Handling these configuration changes itself keeps rotation or theme changes from
/// recreating the activity.
/// </summary>
[Activity(
    LaunchMode = LaunchMode.SingleTask,
    ConfigurationChanges = ConfigChanges.ScreenSize |
        ConfigChanges.Orientation |
        ConfigChanges.UiMode |
        ConfigChanges.ScreenLayout |
        ConfigChanges.SmallestScreenSize |
        ConfigChanges.Density,
    Exported = true)]
[IntentFilter(
    new [] { Android.Content.Intent.ActionView},
    Categories = new[] {
        Android.Content.Intent.ActionView,
        Android.Content.Intent.CategoryDefault,
        Android.Content.Intent.CategoryBrowsable },
    AutoVerify = true,
    DataSchemes = new[] { "https", "http" },
    DataHosts = new[] { "go.example" })]
public class MainActivity : MauiAppCompatActivity
{
    protected override void OnCreate(Bundle savedInstanceState)
    {
		base.OnCreate(savedInstanceState);

		// Inject Firebase if your services requires it i.e. for the Push Notification or Dynamic Link service.
		FirebaseApp.InitializeApp(this);

		NativeMedia.Platform.Init(this, savedInstanceState);

		DisableDarkMode();
	}

	protected override void OnNewIntent(Intent intent)
	{
		base.OnNewIntent(intent);
		// Only data strings starting with the app's https host are passed on; other intents and a
		// null intent fall through with nothing done.
		var uri = intent?.DataString;
		// If App Link, the callback is automatically performed
		if (uri?.StartsWith("https://go.example") == true)
		{
			LormeMex.Maui.LormeMex.Instance.HandleUniversalLink(uri, OnSuccess);
		}
	}

	protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent)
	{
		// The media plugin only handles results it recognises, and the base call still runs for
		// every result.
		if (NativeMedia.Platform.CheckCanProcessResult(requestCode, resultCode, intent))
		{
			NativeMedia.Platform.OnActivityResult(requestCode, resultCode, intent);
		}

		base.OnActivityResult(requestCode, resultCode, intent);
	}

	public override bool DispatchTouchEvent(MotionEvent? e)
	{
		if (e?.Action is MotionEventActions.Down or MotionEventActions.Move or MotionEventActions.Up)
		{
			var decorView = Window?.DecorView as ViewGroup;
			// A touch inside a Skia canvas's bounds asks that canvas's parent not to intercept, so
			// scrolling containers leave the gesture to the canvas. The event is then dispatched
			// normally.
			foreach (var skiaView in decorView?.GetChildrenOfType<SkiaSharp.Views.Android.SKCanvasView>() ?? Array.Empty<SkiaSharp.Views.Android.SKCanvasView>())
			{
				int[] location = new int[2];
				skiaView.GetLocationOnScreen(location);

				// Create a Rect with the location and view size.
				Microsoft.Maui.Graphics.Rect skiaViewRect = new (location[0], location[1], skiaView.Width, skiaView.Height);

				if (skiaViewRect.Contains(e.GetX(), e.GetY()))
				{
					skiaView?.Parent?.RequestDisallowInterceptTouchEvent(true);
				}
			}
		}

		return base.DispatchTouchEvent(e);
	}

	private void OnSuccess(Exception exception, Link link)
	{
		// A failed resolution is dropped without notice, and a null App.Instance also means the
		// link goes nowhere.
		if (exception != null)
		{
			return;
		}

		Eldetec.App.Instance?.OnAppLinksReceived(new Uri(link.LongUrl));
	}

	private void DisableDarkMode()
	{
		// API 31 and later set night mode through the system UI mode service; older versions set
		// AppCompat's process-wide default.
		if (OperatingSystem.IsAndroidVersionAtLeast(31))
		{
			(GetSystemService(UiModeService) as UiModeManager)?.SetApplicationNightMode(UiNightMode.No);
		}
		else
		{
			AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightNo;
		}
	}
}
