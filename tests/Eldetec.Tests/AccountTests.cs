/*
 * Acceptance tests for sign-up, log-in, password recovery and reset, the two onboarding steps and
 * the account settings; each test starts its own app with AppHarness against the shared backend
 * fixture and disposes it at the end. A test acts only through view model commands and properties,
 * then reads the results from the backend store (app.Store) and from the app's cache
 * (CachedAsync), and changes the backend behind the app's back with WithStoreAsync. User choices
 * come from outside the app: UserDialogs.Responder answers prompts and MediaGallery.PickSource
 * supplies gallery files. The static helpers at the end either create users straight in the store
 * or walk the screens to log in, sign up and reach each settings page, and S reads the app's
 * resource strings by reflection so that expected texts follow the resources.
 */
using Acr.UserDialogs;
using CommunityToolkit.Maui.Alerts;
using Eldetec.Models.Data;
using Eldetec.Models.Response;
using Eldetec.Pages.Authentication;
using Eldetec.Pages.Dashboard;
using Eldetec.Pages.Popup;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Authentication;
using Eldetec.ViewModels.Dashboard;
using Eldetec.ViewModels.Popup;
using Eldetec.ViewModels.Subscriptions;
using Eldetec.ViewModels.UserProfile;
using Microsoft.Extensions.DependencyInjection;
using NativeMedia;

namespace Eldetec.Tests;

/// <summary>Jobs B1–B11: sign-up, log-in, password recovery, the onboarding steps and the account settings.</summary>
[Collection("App")]
public class AccountTests(BackendFixture backend)
{
    [Fact]
    public async Task B1_SignUp_CreatesAccountAndOpensPhotoStep()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = AppHarness.NewEmail();
        var vm = await app.WaitForViewModelAsync<OnboardingStepOneViewModel>();

        // The address is typed with spaces around it, yet the cached profile must hold the bare
        // address, so the app has to trim it before sending and caching.
        await app.Ui(() => { vm.Email = $"  {email} "; vm.Password = AppHarness.Password; });
        await app.TapAsync(vm.CreateAccountCommand);

        await app.WaitForPageAsync<ProfilePhotoRegistrationPage>();
        var user = app.Store.ByEmail(email);
        // The stored hash must equal the store's own hash of the known password, which shows the
        // password reached the backend unchanged.
        Assert.Equal(app.Store.HashPassword(user, AppHarness.Password), user.PasswordHash);
        Assert.Equal(email, (await CachedAsync<EldetecUserModel>(app, "UserProfile")).Email);
    }

    [Fact]
    public async Task B2_LogIn_LowerCasedEmail_OpensDashboard()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await NewUserAsync(app, complete: true);
        var login = await OpenLoginAsync(app);

        // A leading space and upper case: after the tap, login.Email must read back as the
        // lower-case bare address, and the cached token's Username must match it too.
        await app.Ui(() => { login.Email = " " + email.ToUpperInvariant(); login.Password = AppHarness.Password; });
        await app.TapAsync(login.LoginCommand);

        await app.WaitForPageAsync<DashboardPage>();
        Assert.Equal(email, await app.Ui(() => login.Email));
        Assert.Equal(email, (await CachedAsync<UserLoginResponse>(app, "AccessToken")).Username);
        // The paywall view model is awaited after the dashboard opens, so a freshly logged-in user
        // must also be shown the paywall.
        await app.WaitForViewModelAsync<SubscriptionPaywallViewModel>();
    }

    [Fact]
    public async Task B3_RecoverPassword_SuccessPopupThenResetPage()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await NewUserAsync(app, complete: true);
        var signUp = await app.WaitForViewModelAsync<OnboardingStepOneViewModel>();
        await app.TapAsync(signUp.AccountRecoveryCommand);
        var recovery = await app.WaitForViewModelAsync<AccountRecoveryViewModel>();

        await app.Ui(() => recovery.Email = email);
        await app.TapAsync(recovery.ClickNextCommand);

        // Assert.Single requires exactly one popup on the stack; its binding context is cast so
        // that the title and message can be read.
        var popup = (EldetecPopupViewModel)Assert.IsType<EldetecPopupPage>(Assert.Single(app.Popups)).BindingContext;
        Assert.Equal((S("Success"), S("PasswordResetMessage")), (popup.TitleText, popup.Message));
        // LastResetCode is non-null only once the backend has issued a code for this address.
        Assert.NotNull(app.Store.LastResetCode(email));
        await app.ClosePopupAsync();
        var reset = await app.WaitForViewModelAsync<ResetPasswordViewModel>();
        Assert.Equal(email, await app.Ui(() => reset.Email));
    }

    [Fact]
    public async Task B4_ResetWithCode_ThenLogsInAutomatically()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // A '+' in the local part checks that such an address survives the whole recovery and
        // reset round trip.
        var email = await NewUserAsync(app, complete: true, "ada+" + AppHarness.NewEmail());
        var reset = await OpenResetAsync(app, email);

        const string newPassword = "N3wPassword!";
        // The password and its confirmation get the same value, and the code is read straight from
        // the backend store, so only the valid path is exercised here.
        await app.Ui(() => { reset.Password = reset.ConfirmPassword = newPassword; reset.Code = app.Store.LastResetCode(email); });
        await app.TapAsync(reset.ResetCommand);

        var popup = (EldetecPopupViewModel)Assert.IsType<EldetecPopupPage>(Assert.Single(app.Popups)).BindingContext;
        Assert.Equal(S("PasswordResetSuccess"), popup.Message);
        await app.ClosePopupAsync();
        await app.WaitForPageAsync<DashboardPage>();
        var user = app.Store.ByEmail(email);
        Assert.Equal(app.Store.HashPassword(user, newPassword), user.PasswordHash);
        // Besides the dashboard opening, the cached login must now carry the new password rather
        // than the old one.
        Assert.Equal(newPassword, (await CachedAsync<UserLoginResponse>(app, "AccessToken")).Password);
        await app.WaitForViewModelAsync<SubscriptionPaywallViewModel>();
    }

    [Fact]
    public async Task B5_ProfilePhoto_PickedPhotoIsUploadedAndSetOnProfile()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await SignUpAsync(app);
        var vm = await app.WaitForViewModelAsync<ProfilePhotoRegistrationViewModel>();
        var photo = Path.Combine(app.Host.DataRoot, "me.jpg");
        // These exact bytes are later compared with what the store received, so the upload must
        // pass them through without any change.
        var bytes = new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 0xFF, 0xD9 };
        await File.WriteAllBytesAsync(photo, bytes);

        // The gallery holds only this file, and the responder answers the photo-source prompt with
        // the app's own 'Gallery' text.
        MediaGallery.PickSource = [photo];
        UserDialogs.Responder = prompt => S("Gallery");
        await app.TapAsync(vm.PhotoCommand);
        await app.TapAsync(vm.NextCommand);

        await app.WaitForPageAsync<BirthRegistrationPage>();
        // The upload is looked up by the key now held in the user record, so both the upload and
        // the profile update must have happened.
        var key = app.Store.ByEmail(email).ProfilePicKey;
        Assert.Equal(bytes, app.Store.Uploads[key].Bytes);
        Assert.Equal(key, (await CachedAsync<EldetecUserModel>(app, "UserProfile")).ProfilePicKey);
    }

    [Fact]
    public async Task B6_BirthData_ResumedAfterRestart_OpensDashboard()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await SignUpAsync(app);
        // Skip leaves the photo step without uploading anything.
        await app.TapAsync((await app.WaitForViewModelAsync<ProfilePhotoRegistrationViewModel>()).SkipCommand);
        var vm = await app.WaitForViewModelAsync<BirthRegistrationViewModel>();

        await app.Ui(() => vm.FirstName = "Ada");
        await app.TapAsync(vm.FirstNameCommand);
        await app.Ui(() => vm.Birthday = "05/17/1990");
        await app.TapAsync(vm.BirthPlaceCommand);
        var search = (PlaceSearchViewModel)(await TopPopupAsync<PlaceSearchPopupPage>(app)).BindingContext;
        // A search for an unknown name must show the error text first; the pick that follows must
        // clear it.
        await app.TapAsync(search.TextChangedCommand, new TextChangedEventArgs("", "Atlantis"));
        Assert.Equal(S("InvalidLocationMessage"), search.ErrorMessage);
        await PickPlaceAsync(app, "Lond");
        Assert.Null(search.ErrorMessage);
        await app.UntilAsync(() => vm.BirthPlace == "London, UK", "the place chosen");
        // The birth time goes in as a string through the command, and after the restart it must
        // come back as the TimeSpan 14:30.
        await app.TapAsync(vm.TimeChangedCommand, "14:30:00");

        // The step is left half done here: the view model is fetched again and its fields must
        // refill from the cache, not from anything typed again.
        await app.RestartAsync();
        vm = await app.WaitForViewModelAsync<BirthRegistrationViewModel>();
        await app.UntilAsync(() => vm.BirthTime == new TimeSpan(14, 30, 0), "the step resumed from cache");
        Assert.Equal(("Ada", "05/17/1990", "London, UK"), await app.Ui(() => (vm.FirstName, vm.Birthday, vm.BirthPlace)));
        await app.TapAsync(vm.SubmitCommand);

        await app.WaitForPageAsync<DashboardPage>();
        var user = app.Store.ByEmail(email);
        // HomeTown and PlaceId are never typed; they must come from the place picked in the search
        // popup.
        Assert.Equal(("Ada", new DateTime(1990, 5, 17), "London, UK", "London", "pl-lon-008", "14:30:00"),
            (user.FirstName, user.BirthDate, user.BirthPlace, user.HomeTown, user.PlaceId, user.BirthTime));
        // After the submit, the cached intro step must be gone.
        Assert.Null(await CachedAsync<CurrentIntroStep>(app, "CurrentIntroStep"));
        // Reads the private _loading field of LoadingService by reflection and requires it to hold
        // a CustomLoadingPage; if that field is renamed, GetField gives null and the test stops
        // with a null reference.
        Assert.IsType<Pages.Shared.CustomLoadingPage>(typeof(Services.Loading.LoadingService).GetField("_loading", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
            .GetValue(app.Services.GetRequiredService<Services.Loading.ILoadingService>()));
        await app.WaitForViewModelAsync<SubscriptionPaywallViewModel>();
    }

    [Fact]
    public async Task B7_ChangePassword_ChangesItOnBackendAndLogsInAgain()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await LogInAsync(app);
        var vm = await OpenChangePasswordAsync(app);

        const string newPassword = "An0therPass";
        await app.Ui(() => { vm.OldPassword = AppHarness.Password; vm.NewPassword = vm.ConfirmPassword = newPassword; });
        await app.TapAsync(vm.ChangePasswordCommand);

        // No popup is left, because the change-password popup must close on success; the result is
        // shown as a toast instead.
        Assert.Empty(app.Popups);
        await ToastAsync(app, "Password Changed");
        var user = app.Store.ByEmail(email);
        Assert.Equal(app.Store.HashPassword(user, newPassword), user.PasswordHash);
        Assert.Equal(newPassword, (await CachedAsync<UserLoginResponse>(app, "AccessToken")).Password);
    }

    [Fact]
    public async Task B8_AccountSettings_ShowProfileAndAllAccessAfterPaidPurchase()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // The paywall is not closed before BuyAllAccessAsync runs, and the account page must then
        // report All Access with IsPremium true.
        var email = await LogInAsync(app, closePaywall: false);
        await app.BuyAllAccessAsync();

        var vm = await OpenAccountSettingsAsync(app);

        // The name, birth date and birth place are the values that NewUserAsync gives a complete
        // user.
        Assert.Equal((S("ELDETEC_All_Access"), true, "Ada", email, new DateTime(1990, 5, 17), "London, UK"),
            await app.Ui(() => (vm.EldetecSubscriptionStatus, vm.IsPremium, vm.AccountSettingsModel.Name, vm.AccountSettingsModel.Email,
                vm.AccountSettingsModel.BirthDate, vm.AccountSettingsModel.BirthPlace)));
    }

    [Fact]
    public async Task B9_EditPersonalInfo_SavesEachFieldAndResetsCachedContent()
    {
        await using var app = await AppHarness.StartAsync(backend);
        await LogInAsync(app);
        // Polls the cached DailyContent flag every 20 ms, and at the 501st check (about 10 s) the
        // throw inside the conditional raises TimeoutException instead of waiting again. The flag
        // has to be true first, so that the later False assertion proves the save reset it.
        for (var i = 0; !await CachedAsync<bool>(app, "DailyContent"); i++)
            await Task.Delay(i < 500 ? 20 : throw new TimeoutException("the daily content cached"));
        var vm = await OpenEditPersonalInfoAsync(app);
        var newEmail = AppHarness.NewEmail();

        await app.Ui(() =>
        {
            var m = vm.AccountSettingsModel;
            (m.Name, m.PronounText, m.Email, m.BirthDateText) = ("Grace", vm.Pronouns[2], newEmail, "12/09/1986");
        });
        await app.TapAsync(vm.UpdateBirthTimeCommand, "07:15:00");
        await app.TapAsync(vm.UpdateBirthPlaceCommand);
        await PickPlaceAsync(app, "Paris");
        await app.TapAsync(vm.SaveCommand);

        var account = await app.WaitForViewModelAsync<AccountSettingsViewModel>();
        var user = app.Store.ByEmail(newEmail);
        Assert.Equal(("Grace", 2, new DateTime(1986, 12, 9), "07:15:00", "Paris, France", "pl-par-009"),
            (user.FirstName, user.Pronoun, user.BirthDate, user.BirthTime, user.BirthPlace, user.PlaceId));
        // Saving resets the cached daily content flag, and the cached profile follows the new
        // address.
        Assert.False(await CachedAsync<bool>(app, "DailyContent"));
        Assert.Equal(newEmail, (await CachedAsync<EldetecUserModel>(app, "UserProfile")).Email);
        // The session survives the e-mail change: a cached login is still there.
        Assert.NotNull(await CachedAsync<UserLoginResponse>(app, "AccessToken"));
        await app.UntilAsync(() => account.AccountSettingsModel?.Name == "Grace" && account.EldetecSubscriptionStatus != null, "the account settings shown again");
    }

    [Fact]
    public async Task B10_DeleteAccount_RefusedKeepsTheSession_ThenGoneOnBackendAndSignedOut()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await LogInAsync(app);
        var vm = await OpenAccountSettingsAsync(app);
        // Prompts are recorded while still being answered by the responder already in place, so
        // their order can be checked at the end.
        var prompts = RecordPrompts();
        // The account's e-mail was changed elsewhere, so the server refuses the deletion.
        var user = app.Store.ByEmail(email);
        // The record is changed only on the backend and the app keeps the old address, so the
        // first deletion is refused.
        await app.WithStoreAsync(_ => user.Email = "moved." + email);

        await app.TapAsync(vm.DeleteAccountCommand);

        await ToastAsync(app, "The e-mail does not match the account.");
        Assert.IsType<Pages.UserProfile.AccountSettingsPage>(await app.PageOnScreenAsync());
        Assert.NotNull(await CachedAsync<UserLoginResponse>(app, "AccessToken"));
        // The address is put back so that the second attempt matches.
        await app.WithStoreAsync(_ => user.Email = email);

        await app.TapAsync(vm.DeleteAccountCommand);

        await app.WaitForPageAsync<LoginWithEmailPage>();
        await app.UntilAsync(() => app.Store.ByEmail(email) == null, "the account deleted on the backend");
        // There are two confirmations, one for each delete tap, and a single alert after the
        // successful deletion; the refused attempt produced a toast, not an alert.
        Assert.Equal(new[] { "Confirm", "Confirm", "Alert" }, prompts.Select(p => p.Kind));
        Assert.Equal("Your account has been deleted.", prompts[2].Message);
        Assert.Null(await CachedAsync<UserLoginResponse>(app, "AccessToken"));
    }

    [Fact]
    public async Task B11_LogOut_WipesCacheAndOpensLogin()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await LogInAsync(app);
        var settings = await OpenSettingsAsync(app);

        // The row is found by its title text, so a change to that resource string changes which
        // row the test taps.
        await app.TapAsync(settings.SettingSelectedCommand, await app.Ui(() => settings.Settings.Single(c => c.Title == S("LogOut"))));

        await app.WaitForPageAsync<LoginWithEmailPage>();
        Assert.Null(await CachedAsync<UserLoginResponse>(app, "AccessToken"));
        Assert.Null(await CachedAsync<EldetecUserModel>(app, "UserProfile"));
        // Logging out leaves the account in place on the backend.
        Assert.NotNull(app.Store.ByEmail(email));
    }

    // Rules and error paths

    [Fact]
    public async Task SignUp_EachInvalidInput_ShowsItsErrorAndStays()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var taken = await NewUserAsync(app, complete: false);
        var vm = await app.WaitForViewModelAsync<OnboardingStepOneViewModel>();
        var page = await app.PageOnScreenAsync();
        // The EntryValidationView controls are taken in visual-tree order: the first is read as
        // the e-mail field and the second as the password field.
        var fields = await app.Ui(() => ((IVisualTreeElement)page).GetVisualTreeDescendants().OfType<Controls.EntryValidationView>().ToList());

        // What the two fields show.
        async Task<(bool, string, bool, string)> TryAsync(string email, string password)
        {
            // Both flags and both texts are reset before each try, so one attempt's error cannot
            // carry into the next.
            await app.Ui(() => { vm.Email = email; vm.Password = password; vm.IsEmailError = vm.IsPasswordError = false; vm.EmailErrorText = vm.PasswordErrorText = ""; });
            await app.TapAsync(vm.CreateAccountCommand);
            return await app.Ui(() => (fields[0].IsError, fields[0].ErrorText, fields[1].IsError, fields[1].ErrorText));
        }

        var fresh = AppHarness.NewEmail();
        // Each of the five cases breaks one rule: a blank address, an address with no domain, an
        // empty password, a 7-character password, and an address the backend already holds, whose
        // message must name that address.
        Assert.Equal((true, S("EmailIsRequired"), false, ""), await TryAsync(" ", AppHarness.Password));
        Assert.Equal((true, S("InvalidEmailFormat"), false, ""), await TryAsync("ada@", AppHarness.Password));
        Assert.Equal((false, "", true, S("PasswordIsRequired")), await TryAsync(fresh, ""));
        Assert.Equal((false, "", true, "The Password must be a minimum length of 8 characters."), await TryAsync(fresh, "Short7!"));
        Assert.Equal((true, $"Email '{taken}' is already taken.", false, ""), await TryAsync(taken, AppHarness.Password));

        // None of the tries created the fresh address, and the sign-up page is still on screen.
        Assert.Null(app.Store.ByEmail(fresh));
        Assert.IsType<Pages.Authentication.OnboardingStepOnePage>(await app.PageOnScreenAsync());
    }

    [Fact]
    public async Task LogIn_InvalidInputAndWrongPassword_FlagBothFields_IncompleteProfileOpensPhotoStep()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await NewUserAsync(app, complete: false);
        var login = await OpenLoginAsync(app);

        // Both fields are wrong at once, and both must be flagged with their own texts.
        await app.Ui(() => { login.Email = "not-an-email"; login.Password = ""; });
        await app.TapAsync(login.LoginCommand);
        Assert.Equal((true, S("InvalidEmailFormat"), true, S("PasswordIsRequired")),
            await app.Ui(() => (login.IsEmailError, login.EmailErrorText, login.IsPasswordError, login.PasswordErrorText)));

        await app.Ui(() => { login.Email = email; login.Password = "WrongPass1"; });
        await app.TapAsync(login.LoginCommand);
        // With a wrong password the toast carries the message, both fields are flagged with empty
        // texts, and nothing is cached.
        await ToastAsync(app, "The e-mail or password is incorrect.");
        Assert.Equal((true, "", true, ""), await app.Ui(() => (login.IsEmailError, login.EmailErrorText, login.IsPasswordError, login.PasswordErrorText)));
        Assert.Null(await CachedAsync<UserLoginResponse>(app, "AccessToken"));

        await app.Ui(() => login.Password = AppHarness.Password);
        await app.TapAsync(login.LoginCommand);
        // With the right password, a user created with complete: false lands on the photo step
        // instead of the dashboard.
        await app.WaitForPageAsync<ProfilePhotoRegistrationPage>();
    }

    [Fact]
    public async Task Recovery_BadOrUnknownEmail_IsRefused()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var signUp = await app.WaitForViewModelAsync<OnboardingStepOneViewModel>();
        await app.TapAsync(signUp.AccountRecoveryCommand);
        var vm = await app.WaitForViewModelAsync<AccountRecoveryViewModel>();

        // A malformed address gives InvalidEmailFormat, a valid but unknown one gives
        // InvalidEmail, and neither opens the success popup.
        await app.Ui(() => vm.Email = "ada.example");
        await app.TapAsync(vm.ClickNextCommand);
        Assert.Equal((true, S("InvalidEmailFormat")), await app.Ui(() => (vm.IsError, vm.ErrorText)));

        await app.Ui(() => vm.Email = AppHarness.NewEmail());
        await app.TapAsync(vm.ClickNextCommand);
        Assert.Equal((true, S("InvalidEmail")), await app.Ui(() => (vm.IsError, vm.ErrorText)));
        Assert.Empty(app.Popups);
    }

    [Fact]
    public async Task Reset_MissingCodeMismatchAndWrongCode_AreShownAndPasswordKept()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await NewUserAsync(app, complete: true);
        var vm = await OpenResetAsync(app, email);

        // Each case breaks one rule: first a mismatched confirmation, then an empty code, then a
        // wrong code.
        await app.Ui(() => { vm.Password = "N3wPassword!"; vm.ConfirmPassword = "N3wPassword?"; vm.Code = app.Store.LastResetCode(email); });
        await app.TapAsync(vm.ResetCommand);
        Assert.Equal((true, "Passwords do not match"), await app.Ui(() => (vm.IsConfirmPasswordError, vm.ConfirmPasswordText)));

        await app.Ui(() => { vm.ConfirmPassword = vm.Password; vm.Code = ""; });
        await app.TapAsync(vm.ResetCommand);
        Assert.Equal((true, "Confirmation code is required"), await app.Ui(() => (vm.IsCodeError, vm.CodeErrorText)));

        // Picks a six-digit code that surely differs from the one issued: 000000, or 111111 when
        // 000000 happens to be the real code.
        await app.Ui(() => vm.Code = "000000" == app.Store.LastResetCode(email) ? "111111" : "000000");
        await app.TapAsync(vm.ResetCommand);
        // The error for the wrong code is shown on the password field, not on the code field.
        Assert.Equal((true, "The code is invalid or has expired."), await app.Ui(() => (vm.IsPasswordError, vm.PasswordErrorText)));

        Assert.Empty(app.Popups);
        var user = app.Store.ByEmail(email);
        Assert.Equal(app.Store.HashPassword(user, AppHarness.Password), user.PasswordHash);
    }

    [Fact]
    public async Task BirthData_EmptyFieldsFlagged_UnknownTimeAccepted()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await SignUpAsync(app);
        await app.TapAsync((await app.WaitForViewModelAsync<ProfilePhotoRegistrationViewModel>()).SkipCommand);
        var vm = await app.WaitForViewModelAsync<BirthRegistrationViewModel>();

        // Submitting the empty form must flag all four fields and leave onboarding unfinished on
        // the backend.
        await app.TapAsync(vm.SubmitCommand);
        Assert.Equal((true, true, true, true), await app.Ui(() => (vm.IsFirstNameError, vm.IsBirthdayError, vm.IsBirthplaceError, vm.IsBirthTimeError)));
        Assert.False(app.Store.ByEmail(email).HasCompletedOnboarding);

        await app.Ui(() => { vm.FirstName = "Ada"; vm.Birthday = "05/01/1990"; });
        await app.TapAsync(vm.BirthPlaceCommand);
        await PickPlaceAsync(app, "Tokyo");
        // A null time stands for an unknown birth time; the submit then succeeds and the backend
        // stores BirthTime as null.
        await app.TapAsync(vm.TimeChangedCommand, null);
        await app.TapAsync(vm.SubmitCommand);
        await app.WaitForPageAsync<DashboardPage>();
        var user = app.Store.ByEmail(email);
        Assert.Equal((new DateTime(1990, 5, 1), "Tokyo, Japan", null), (user.BirthDate, user.BirthPlace, user.BirthTime));
        await app.WaitForViewModelAsync<SubscriptionPaywallViewModel>();
    }

    [Fact]
    public async Task ChangePassword_EachInvalidInputToasted_WrongOldPasswordNotChanged()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await LogInAsync(app);
        var vm = await OpenChangePasswordAsync(app);

        // Sets all three fields, taps the command, and returns only once exactly this toast is the
        // latest one shown.
        async Task TryAsync(string old, string @new, string confirm, string toast)
        {
            await app.Ui(() => { vm.OldPassword = old; vm.NewPassword = @new; vm.ConfirmPassword = confirm; });
            await app.TapAsync(vm.ChangePasswordCommand);
            await ToastAsync(app, toast);
        }

        // The first four tries are refused while the popup stays open, which is checked after
        // them; the wrong old password then closes it and leaves the stored hash on the original
        // password.
        await TryAsync("", "An0therPass", "An0therPass", S("OldPasswordEmptyToastMessage"));
        await TryAsync(AppHarness.Password, "", "", S("NewPasswordEmptyToastMessage"));
        await TryAsync(AppHarness.Password, "Short7!", "Short7!", "Your new password must be at least 8 characters long");
        await TryAsync(AppHarness.Password, "An0therPass", "An0therPas", "Your Passwords do not match.");
        Assert.IsType<ChangePasswordPopupPage>(Assert.Single(app.Popups));

        await TryAsync("WrongOld1", "An0therPass", "An0therPass", "Password Not Changed");
        Assert.Empty(app.Popups);
        var user = app.Store.ByEmail(email);
        Assert.Equal(app.Store.HashPassword(user, AppHarness.Password), user.PasswordHash);
    }

    [Fact]
    public async Task EditPersonalInfo_EmptyNameOrBadEmailRefused_OnlyChangedFieldsSent()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await LogInAsync(app);
        var vm = await OpenEditPersonalInfoAsync(app);

        // An empty name and an address with no domain must flag both fields.
        await app.Ui(() => { vm.AccountSettingsModel.Name = ""; vm.AccountSettingsModel.Email = "grace@"; });
        await app.TapAsync(vm.SaveCommand);
        Assert.Equal((true, true), await app.Ui(() => (vm.IsNameError, vm.IsEmailError)));

        // Meanwhile the name changes on the backend; the app sends only the pronoun it changed.
        await app.WithStoreAsync(s => s.ByEmail(email).FirstName = "Ada L.");
        await app.Ui(() => { vm.AccountSettingsModel.Name = "Ada"; vm.AccountSettingsModel.Email = email; vm.AccountSettingsModel.PronounText = vm.Pronouns[1]; });
        await app.TapAsync(vm.SaveCommand);

        var account = await app.WaitForViewModelAsync<AccountSettingsViewModel>();
        var user = app.Store.ByEmail(email);
        // Pronouns[1] maps to stored pronoun 1, and the other fields keep the values NewUserAsync
        // stored.
        Assert.Equal(("Ada L.", 1, new DateTime(1990, 5, 17), "London, UK"), (user.FirstName, user.Pronoun, user.BirthDate, user.BirthPlace));
        await app.UntilAsync(() => account.EldetecSubscriptionStatus != null, "the account settings shown again");
    }

    [Fact]
    public async Task DeleteAccountAndLogOut_Cancelled_KeepAccountAndSession()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await LogInAsync(app);
        // Every prompt is answered with its last button, and the assertions below expect that to
        // cancel both the deletion and the log-out.
        UserDialogs.Responder = prompt => prompt.Buttons.Last();
        var account = await OpenAccountSettingsAsync(app);

        await app.TapAsync(account.DeleteAccountCommand);
        await app.TapAsync(account.BackCommand);
        var settings = await app.WaitForViewModelAsync<ProfileSettingsViewModel>();
        await app.TapAsync(settings.SettingSelectedCommand, await app.Ui(() => settings.Settings.Single(c => c.Title == S("LogOut"))));

        // After the cancelled log-out the settings page is still shown, and both the account and
        // the cached login are intact.
        Assert.IsType<Pages.UserProfile.ProfileSettingsPage>(await app.PageOnScreenAsync());
        Assert.NotNull(app.Store.ByEmail(email));
        Assert.NotNull(await CachedAsync<UserLoginResponse>(app, "AccessToken"));
    }

    // Helpers

    /// <summary>The app's text with this name (Strings.resx).</summary>
    static string S(string name) => (string)typeof(App).Assembly.GetType("Eldetec.Resources.Strings.Strings")!
        .GetProperty(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)!.GetValue(null);

    /// <summary>
    /// Reads through the app's ICacheService inside app.Ui; the assertions expect a missing key to
    /// give null, or false for a bool.
    /// </summary>
    static Task<T> CachedAsync<T>(AppHarness app, string key) =>
        app.Ui(() => app.Services.GetRequiredService<Services.Cache.ICacheService>().GetObjectAsync<T>(key));

    /// <summary>
    /// Waits until the latest snackbar has exactly this text, so a matching toast that another one
    /// has already replaced does not count.
    /// </summary>
    static Task ToastAsync(AppHarness app, string text) =>
        app.UntilAsync(() => Snackbar.LastShown?.Text == text, $"the toast '{text}' (last: '{Snackbar.LastShown?.Text}')");

    /// <summary>Answers prompts as the default responder does and keeps them.</summary>
    static List<DialogPrompt> RecordPrompts()
    {
        var prompts = new List<DialogPrompt>();
        // The current responder is captured first, and the new one adds each prompt to the list
        // before passing it on, so the answers stay the same.
        var answer = UserDialogs.Responder;
        UserDialogs.Responder = prompt => { prompts.Add(prompt); return answer(prompt); };
        return prompts;
    }

    static async Task<TPopup> TopPopupAsync<TPopup>(AppHarness app) where TPopup : RGPopup.Maui.Pages.PopupPage
    {
        // Waits until the topmost popup is of this type, not merely somewhere on the stack.
        await app.UntilAsync(() => app.Popups.LastOrDefault() is TPopup, typeof(TPopup).Name);
        return (TPopup)await app.Ui(() => app.Popups.Last());
    }

    /// <summary>In the place search popup on screen, the user types <paramref name="text"/> and taps the only city found.</summary>
    static async Task PickPlaceAsync(AppHarness app, string text)
    {
        var search = (PlaceSearchViewModel)(await TopPopupAsync<PlaceSearchPopupPage>(app)).BindingContext;
        await app.TapAsync(search.TextChangedCommand, new TextChangedEventArgs("", text));
        // Single throws unless the search found exactly one place; choosing it must close the
        // popup, which the next line waits for.
        await app.Ui(() => search.SelectedItem = search.ListItems.Single());
        await app.UntilAsync(() => app.Popups.Count == 0, "the place popup closed");
    }

    /// <summary>A user the backend already holds (with birth data and a phone when <paramref name="complete"/>), password <see cref="AppHarness.Password"/>.</summary>
    static async Task<string> NewUserAsync(AppHarness app, bool complete, string email = null)
    {
        email ??= AppHarness.NewEmail();
        await app.WithStoreAsync(s =>
        {
            // The user is written straight into the backend store without going through sign-up,
            // and the password is hashed by the store's own function so that logging in through
            // the app with AppHarness.Password succeeds.
            var user = new Backend.User { Email = email, EmailHash = Backend.Store.Sha(email) };
            user.PasswordHash = s.HashPassword(user, AppHarness.Password);
            if (complete)
                (user.FirstName, user.BirthDate, user.BirthPlace, user.HomeTown, user.PlaceId, user.PhoneNumber) =
                    ("Ada", new DateTime(1990, 5, 17), "London, UK", "London", "pl-lon-008", "+1415555" + Random.Shared.Next(1000, 10000));
            s.Users.Add(user);
        });
        return email;
    }

    static async Task<LoginWithEmailViewModel> OpenLoginAsync(AppHarness app)
    {
        var signUp = await app.WaitForViewModelAsync<OnboardingStepOneViewModel>();
        await app.TapAsync(signUp.SignInCommand);
        return await app.WaitForViewModelAsync<LoginWithEmailViewModel>();
    }

    /// <summary>A user held by the backend logs in through the app; the dashboard is on screen (the first-run paywall closed unless asked not to).</summary>
    static async Task<string> LogInAsync(AppHarness app, bool closePaywall = true)
    {
        var email = await NewUserAsync(app, complete: true);
        var login = await OpenLoginAsync(app);
        await app.Ui(() => { login.Email = email; login.Password = AppHarness.Password; });
        await app.TapAsync(login.LoginCommand);
        await app.WaitForPageAsync<DashboardPage>();
        // Closing the paywall leaves the dashboard itself on screen for the caller.
        if (closePaywall)
            await app.ClosePaywallAsync();
        return email;
    }

    static async Task<string> SignUpAsync(AppHarness app)
    {
        var email = AppHarness.NewEmail();
        var vm = await app.WaitForViewModelAsync<OnboardingStepOneViewModel>();
        await app.Ui(() => { vm.Email = email; vm.Password = AppHarness.Password; });
        await app.TapAsync(vm.CreateAccountCommand);
        return email;
    }

    /// <summary>From the sign-up page, a recovery request for <paramref name="email"/>; the reset page is on screen.</summary>
    static async Task<ResetPasswordViewModel> OpenResetAsync(AppHarness app, string email)
    {
        var signUp = await app.WaitForViewModelAsync<OnboardingStepOneViewModel>();
        await app.TapAsync(signUp.AccountRecoveryCommand);
        var recovery = await app.WaitForViewModelAsync<AccountRecoveryViewModel>();
        await app.Ui(() => recovery.Email = email);
        await app.TapAsync(recovery.ClickNextCommand);
        // The success popup has to be closed before the reset page is awaited.
        await app.ClosePopupAsync();
        return await app.WaitForViewModelAsync<ResetPasswordViewModel>();
    }

    static async Task<ProfileSettingsViewModel> OpenSettingsAsync(AppHarness app)
    {
        // The dashboard must be the page on screen, otherwise the cast throws.
        var dashboard = (DashboardViewModel)(await app.PageOnScreenAsync()).BindingContext;
        await app.TapAsync(dashboard.MyProfileTabViewModel.SettingsCommand);
        return await app.WaitForViewModelAsync<ProfileSettingsViewModel>();
    }

    /// <summary>Settings → Account settings; returns once the page shows the profile and plan.</summary>
    static async Task<AccountSettingsViewModel> OpenAccountSettingsAsync(AppHarness app)
    {
        var settings = await OpenSettingsAsync(app);
        await app.TapAsync(settings.SettingSelectedCommand, await app.Ui(() => settings.Settings.Single(c => c.Title == S("AccountSettings"))));
        var vm = await app.WaitForViewModelAsync<AccountSettingsViewModel>();
        // The subscription status is filled in after the page opens, so this waits until it is set
        // before returning, giving callers a page whose data has loaded.
        await app.UntilAsync(() => vm.EldetecSubscriptionStatus != null, "the account settings");
        return vm;
    }

    static async Task<EditAccountSettingsViewModel> OpenEditPersonalInfoAsync(AppHarness app)
    {
        var account = await OpenAccountSettingsAsync(app);
        await app.TapAsync(account.EditPersonalInfoCommand);
        var vm = await app.WaitForViewModelAsync<EditAccountSettingsViewModel>();
        await app.UntilAsync(() => vm.AccountSettingsModel != null, "the personal info");
        return vm;
    }

    static async Task<ChangePasswordPopupViewModel> OpenChangePasswordAsync(AppHarness app)
    {
        var edit = await OpenEditPersonalInfoAsync(app);
        await app.TapAsync(edit.UpdatePasswordCommand);
        // The change-password popup is opened from the edit page, so this first walks through
        // settings, account settings and edit.
        return (ChangePasswordPopupViewModel)(await TopPopupAsync<ChangePasswordPopupPage>(app)).BindingContext;
    }
}
