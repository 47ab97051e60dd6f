/*
 * Shows a full-screen loading overlay on Android by rendering a MAUI CustomLoadingPage inside a
 * native Dialog. The dialog is built on the first Show from the main page's MauiContext and then
 * reused. Hide does nothing until the dialog has been built.
 */
using System;
using Android.Graphics.Drawables;
using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using Eldetec.Pages.Shared;
using Dialog = Android.App.Dialog;
using Application = Microsoft.Maui.Controls.Application;

namespace Eldetec.Services.Loading;

public partial class LoadingService
{
	private Dialog? _dialog;
    private bool _isInitialized = false;

    public void PlatformShow()
    {
        // The page and dialog are built once; later calls only show the existing dialog.
        if (!_isInitialized) InitLoading(new CustomLoadingPage());

        _dialog?.Show();
    }

    public void PlatformHide()
    {
        if (!_isInitialized) return;

        _dialog?.Dismiss();
    }

    private void InitLoading(VisualElement loading)
    {
        if (loading is null) return;
        if (Application.Current?.MainPage is null) return;

        // The main page must already have a handler, otherwise no native view can be created and
        // this throws.
        var mauiContext = Application.Current?.MainPage.Handler?.MauiContext ?? throw new Exception("MauiContext is null");

        // Giving the page a parent and laying it out at the main page's size resolves its size
        // before it becomes a native view.
        loading.Parent = Application.Current?.MainPage;
        loading.Layout(new Rect(0, 0, Application.Current.MainPage.Width, Application.Current.MainPage.Height));

        var view = loading.ToContainerView(mauiContext);

        _dialog = new Dialog(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity);
        _dialog.RequestWindowFeature((int)global::Android.Views.WindowFeatures.NoTitle);
        // Because the dialog cannot be cancelled, back presses and outside taps leave it open, so
        // only PlatformHide closes it.
        _dialog.SetCancelable(false);
        _dialog.SetContentView(view);

		if (_dialog.Window is not null)
		{
			_dialog.Window.SetLayout(global::Android.Views.ViewGroup.LayoutParams.MatchParent, global::Android.Views.ViewGroup.LayoutParams.MatchParent);
			// With no dimming and a transparent background, only the loading page's own content
			// covers the screen.
			_dialog.Window.ClearFlags(global::Android.Views.WindowManagerFlags.DimBehind);
			_dialog.Window.SetBackgroundDrawable(new ColorDrawable(Colors.Transparent.ToPlatform()));
            // This flag is set only when the dialog has a window, so a failed setup is retried on
            // the next Show.
            _isInitialized = true;
        }
    }
}
