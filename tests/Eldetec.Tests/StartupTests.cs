using Eldetec.Pages.Authentication;
using Eldetec.Pages.Dashboard;
using Eldetec.ViewModels.Authentication;
using Microsoft.Extensions.DependencyInjection;

namespace Eldetec.Tests;

/// <summary>Job A1: the app opens on the splash and shows the screen the stored session calls for.</summary>
[Collection("App")]
public class StartupTests(BackendFixture backend)
{
    [Fact]
    public async Task A1_NoStoredToken_ShowsSignUpUnderAppShell()
    {
        await using var app = await AppHarness.StartAsync(backend);

        var page = await app.WaitForPageAsync<OnboardingStepOnePage>();

        Assert.IsType<AppShell>(await app.Ui(() => page.Window.Page));
        Assert.Equal(new[] { "LoadingPage", "OnboardingStepOnePage" }, app.Screens.Select(p => p.GetType().Name));
        // The app writes the flag before it decides; false: the server's version is not above the app's, no update page comes.
        var cache = app.Services.GetRequiredService<Services.Cache.ICacheService>();
        for (var end = DateTime.UtcNow.AddSeconds(15); !await cache.CheckIfCacheExists("IsVersionOff"); await Task.Delay(20))
            Assert.True(DateTime.UtcNow < end, "Timed out waiting for the version check");
        Assert.False(await cache.GetObjectAsync<bool>("IsVersionOff"));
        // The app's image settings were applied when it was built.
        Assert.False(((FFImageLoading.ImageService)app.Services.GetRequiredService<FFImageLoading.IImageService>()).Config.FadeAnimationEnabled);
    }

    [Fact]
    public async Task A1_StoredToken_IncompleteProfileShowsPhotoStep_CompleteProfileShowsDashboard()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = AppHarness.NewEmail();
        var signUp = await app.WaitForViewModelAsync<OnboardingStepOneViewModel>();
        await app.Ui(() => { signUp.Email = email; signUp.Password = "Passw0rd!"; });
        await app.TapAsync(signUp.CreateAccountCommand);
        await app.WaitForPageAsync<ProfilePhotoRegistrationPage>();

        await app.RestartAsync();
        await app.WaitForPageAsync<ProfilePhotoRegistrationPage>();

        await app.WithStoreAsync(s =>
        {
            var user = s.ByEmail(email);
            (user.FirstName, user.BirthDate, user.HomeTown) = ("Ada", new DateTime(1990, 5, 17), "Lisbon, Portugal");
        });
        await app.RestartAsync();

        await app.WaitForPageAsync<DashboardPage>();
        Assert.Equal(nameof(DashboardPage), await app.Ui(() => Shell.Current.Navigation.NavigationStack[1].GetType().Name));
    }
}
