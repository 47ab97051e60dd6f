using System.Net.Http;
using CommunityToolkit.Maui;
using Eldetec.Effects;
#if ANDROID
using Eldetec.Platforms.Android.Effects;
#endif
using Eldetec.Controls;
using Eldetec.Services;
using Eldetec.Services.Analytics;
using Eldetec.Services.Api;
using Eldetec.Services.Storage;
using Eldetec.Utilities;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Extensions;
using FFImageLoading.Maui;
using Microsoft.AppCenter.Crashes;
using Microsoft.Maui.Handlers;
using Newtonsoft.Json;
using Plugin.LocalNotification;
#if ANDROID
using Eldetec.Platforms.Android.Renderers;
using Microsoft.Maui.Controls.Compatibility.Hosting;
#endif
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;
using RGPopup.Maui.Extensions;
using Sharpnado.Tabs;
using SkiaSharp.Views.Maui.Controls.Hosting;

namespace Eldetec
{
	/// <summary>
	/// Entry point that builds the app. It is called from MainApplication.CreateMauiApp after the
	/// Android handler mappings have been appended.
	/// </summary>
	public static class MauiProgram
	{
		public static MauiApp CreateMauiApp()
		{
			var builder = MauiApp.CreateBuilder();
			builder
				.UseMauiApp<App>()
				.UseLocalNotification(config =>
				{
					// Reminder notifications use this category. On Android they go through the
					// High-importance channel, so they can show with sound and as heads-up alerts.
					config.AddCategory(new NotificationCategory(NotificationCategoryType.Reminder))
					.AddAndroid(android =>
					{
						android.AddChannel(new Plugin.LocalNotification.AndroidOption.NotificationChannelRequest
						{
							Importance = Plugin.LocalNotification.AndroidOption
								.AndroidImportance.High
						});
					});
				})
				.UseMauiCommunityToolkit()
				.UseFFImageLoading()
				.UseMauiRGPopup()
				.UseSharpnadoTabs(loggerEnable: false)
				.UseSkiaSharp()
				.ConfigureCulture()
				.ConfigureAppSettings()
				.ConfigureServices()
				.ConfigureViewModels()
				.ConfigureEssentials(essentials =>
				{
					// Version tracking has to be enabled at startup so that first-launch and
					// version-change checks have data from this launch onward.
					essentials.UseVersionTracking();
				})
#if ANDROID
				.ConfigureEffects(effects =>
				{
					// Maps the shared SafeAreaEffect to its Android implementation. Both types
					// share a name, so the full namespaces keep them apart.
					effects.Add<Eldetec.Effects.SafeAreaEffect, Eldetec.Platforms.Android.Effects.SafeAreaEffect>();
				})
				.ConfigureMauiHandlers(handlers =>
				{
					// These controls keep their renderer classes through the compatibility layer.
					// Controls not listed here use their default MAUI handlers.
					handlers.AddCompatibilityRenderer(typeof(DatePicker), typeof(DatePickerRenderer));
					handlers.AddCompatibilityRenderer(typeof(GradientLabel), typeof(GradientLabelRenderer));
					handlers.AddCompatibilityRenderer(typeof(NullableTimePicker), typeof(NullableTimePickerRenderer));
				})
#endif
				.ConfigureFonts(fonts =>
				{
					// The second argument is the alias used as FontFamily in styles and code.
					// Renaming an alias breaks every reference to it, and the file name must match
					// a bundled font asset.
					fonts.AddFont("Lato-Bold.ttf", "LatoBold");
					fonts.AddFont("Lato-BoldItalic.ttf", "LatoBoldItalic");
					fonts.AddFont("Lato-Light.ttf", "LatoLight");
					fonts.AddFont("Lato-LightItalic.ttf", "LatoLightItalic");
					fonts.AddFont("Lato-Black.ttf", "LatoBlack");
					fonts.AddFont("Lato-Medium.ttf", "LatoMedium");
					fonts.AddFont("Lato-MediumItalic.ttf", "LatoMediumItalic");
					fonts.AddFont("Lato-Italic.ttf", "LatoItalic");
					fonts.AddFont("Lato-Regular.ttf", "LatoRegular");
					fonts.AddFont("Lato-SemiBold.ttf", "LatoSemiBold");
					fonts.AddFont("Lato-SemiBoldItalic.ttf", "LatoSemiBoldItalic");

					// These are icon fonts, so the alias picked decides the icon style and weight.
					fonts.AddFont("Font Awesome 6 Brands-Regular-400.otf", "FontAwesomeBrands");
					fonts.AddFont("Font Awesome 6 Duotone-Solid-900.otf", "FontAwesomeDuotone");
					fonts.AddFont("Font Awesome 6 Pro-Light-300.otf", "FontAwesomeLight");
					fonts.AddFont("Font Awesome 6 Pro-Regular-400.otf", "FontAwesomeRegular");
					fonts.AddFont("Font Awesome 6 Pro-Solid-900.otf", "FontAwesomeSolid");
					fonts.AddFont("Font Awesome 6 Pro-Thin-100.otf", "FontAwesomeThin");
					fonts.AddFont("Font Awesome 6 Sharp-Light-300.otf", "FontAwesomeSharpLight");
					fonts.AddFont("Font Awesome 6 Sharp-Regular-400.otf", "FontAwesomeSharpRegular");
					fonts.AddFont("Font Awesome 6 Sharp-Solid-900.otf", "FontAwesomeSharpSolid");
					fonts.AddFont("Font Awesome 6 Sharp-Thin-100.otf", "FontAwesomeSharpThin");

					fonts.AddFont("PlayfairDisplay-Italic.ttf", "PlayfairDisplayItalic");
					fonts.AddFont("PlayfairDisplay-Regular.ttf", "PlayfairDisplayRegular");
					fonts.AddFont("PlayfairDisplay-Medium.ttf", "PlayfairDisplayMedium");
					fonts.AddFont("PlayfairDisplay-MediumItalic.ttf", "PlayfairDisplayMediumItalic");
					fonts.AddFont("PlayfairDisplay-SemiBold.ttf", "PlayfairDisplaySemiBold");
					fonts.AddFont("PlayfairDisplay-SemiBoldItalic.ttf", "PlayfairDisplaySemiBoldItalic");
				});

			var app = builder.Build();
			App.ServiceProvider = app.Services;
			return app;
		}
	}
}
