/*
 * Starts the Android application. Dialogs are initialised before the base start-up. Building the
 * MAUI app first appends one named customization to each of six control handler mappers, then
 * delegates to MauiProgram. The customizations strip font padding, clear the native background
 * tint on input controls, tint text cursors on newer Android versions, and carry label line limits
 * over to the native view.
 */
using System;
using Eldetec.Utilities.Constants;
using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Platform;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Platform;
using Acr.UserDialogs;
using Android.Graphics.Drawables;
using Android.Widget;
using Eldetec.Extensions;
using Android.Text;
using Android.Content;
using Android.Views;
using Xamarin.Google.Android.Material.BottomSheet;
using RG.Popup.Maui.Contracts;
using Microsoft.Maui.Controls.Platform.Compatibility;
using Microsoft.Maui.LifecycleEvents;
using Microsoft.Maui.Devices;

namespace Eldetec;

[Android.App.Application]
public class MainApplication : MauiApplication
{
    /// <summary>
    /// One key is shared by all six appended mappings; each mapper keeps its own list, so reusing
    /// the key across mappers causes no clash.
    /// </summary>
    private const string AppCustomization = nameof(AppCustomization);

    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    public override void OnCreate()
    {
        // Runs before base.OnCreate, which builds the app through CreateMauiApp, so dialogs are
        // ready before any page appears.
        UserDialogs.Init(this);

        base.OnCreate();
    }

    protected override MauiApp CreateMauiApp()
    {
        LabelHandler.Mapper.AppendToMapping(AppCustomization, (handler, label) =>
        {
            var materialLabel = label as Label;
            handler.PlatformView.SetIncludeFontPadding(false);
            // Only a MaxLines of exactly 1 turns on single-line mode, while zero or a negative
            // value means no limit. So 0 becomes SetMaxLines(int.MaxValue), and 3 stays 3 with
            // single-line off.
            handler.PlatformView.Ellipsize = materialLabel.LineBreakMode.ToPlatform();
            handler.PlatformView.SetSingleLine(materialLabel.MaxLines > 0 && materialLabel.MaxLines == 1);
            handler.PlatformView.SetMaxLines(materialLabel.MaxLines <= 0 ? int.MaxValue : materialLabel.MaxLines);
        });
        
        EntryHandler.Mapper.AppendToMapping(AppCustomization, (handler, entry) =>
        {
            handler.PlatformView.SetIncludeFontPadding(false);
            // A transparent tint removes the colour from the native field background, including
            // its underline.
            handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToPlatform());

#pragma warning disable CA1416
            if (OperatingSystem.IsAndroidVersionAtLeast(29))
                handler.PlatformView.TextCursorDrawable.SetTint(AppConstants.Chartreuse500.ToPlatform());
#pragma warning restore CA1416
        });
        
        EditorHandler.Mapper.AppendToMapping(AppCustomization, (handler, editor) =>
        {
            handler.PlatformView.SetIncludeFontPadding(false);
            handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToPlatform());
            
#pragma warning disable CA1416
            if (OperatingSystem.IsAndroidVersionAtLeast(29))
                handler.PlatformView.TextCursorDrawable.SetTint(AppConstants.Chartreuse500.ToPlatform());
#pragma warning restore CA1416
        });

        PickerHandler.Mapper.AppendToMapping(AppCustomization, (handler, picker) =>
        {
            handler.PlatformView.SetIncludeFontPadding(false);
            handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToPlatform());
        });
        
        TimePickerHandler.Mapper.AppendToMapping(AppCustomization, (handler, timePicker) =>
        {
            handler.PlatformView.SetIncludeFontPadding(false);
            handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToPlatform());
        });
        
        DatePickerHandler.Mapper.AppendToMapping(AppCustomization, (handler, datePicker) =>
        {
            handler.PlatformView.SetIncludeFontPadding(false);
            handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Colors.Transparent.ToPlatform());
        });

        // The mappings are appended first, so they are in place before the app is built.
        return MauiProgram.CreateMauiApp();
    }
}
