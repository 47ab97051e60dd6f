/*
 * Drives the first onboarding step, creating an account from an email and password. It validates
 * the inputs one at a time and stops at the first failure. It then calls SignUpAsync inside the
 * base GetFromApiAsync and, on success, signs in through the base LoginProcessAsync. After that
 * sign-in, OnAccountCreated logs an analytics event and moves on to profile-photo registration.
 * The bindable properties work like those on the email-login screen, and analytics events are
 * logged both when the button is tapped and when the account is created.
 */
using Eldetec.Services.Cache; using Eldetec.Services.Dialog; using Eldetec.Services.Loading; using Eldetec.Services.Logging; using Eldetec.Services.Platform; using Eldetec.Services.Navigation; using Eldetec.Services.Notification; using Eldetec.Services.Alert; using Eldetec.Services.Profile; using Eldetec.Services.Authentication; using Eldetec.Models.Request; using Eldetec.Utilities.Validators; using Eldetec.Resources.Strings; using CommunityToolkit.Mvvm.Input; using Microsoft.Maui.ApplicationModel; using Eldetec.Services.Analytics;

namespace Eldetec.ViewModels.Authentication;

public partial class OnboardingStepOneViewModel : AuthenticationViewModelBase
{

    #region private members

    private string _email;
    private string _password;
    private string _emailErrorText;
    private bool _isEmailError;
    private bool _isPasswordError;
    private string _passwordErrorText;
    private readonly IBrowser _browser;
    /// <summary>
    /// Receives two events: the sign-up tap and the completed account creation.
    /// </summary>
    private readonly IAnalyticsService _analytics;

    #endregion

    #region properties

    public override bool BackCommandPopsToRoot => true;

    public string Email
    {
        // Notifies only on an exact, ordinal change, so setting the same value again does not
        // raise PropertyChanged.
        set
        {
            if (string.Equals(_email, value, StringComparison.Ordinal))
            {
                return;
            }

            _email = value;
            OnPropertyChanged(nameof(Email));
        }
        get => _email;
    }

    public string Password
    {
        set
        {
            if (string.Equals(_password, value, StringComparison.Ordinal))
            {
                return;
            }

            _password = value;
            OnPropertyChanged(nameof(Password));

        }
        get => _password;
    }

    public string EmailErrorText
    {
        set
        {
            if (string.Equals(_emailErrorText, value, StringComparison.Ordinal))
            {
                return;
            }

            _emailErrorText = value;
            OnPropertyChanged(nameof(EmailErrorText));
        }
        get => _emailErrorText;
    }

    public bool IsEmailError
    {
        set
        {
            if (_isEmailError == value)
            {
                return;
            }

            _isEmailError = value;
            OnPropertyChanged(nameof(IsEmailError));
        }
        get => _isEmailError;
    }

    public bool IsPasswordError
    {
        set
        {
            if (_isPasswordError == value)
            {
                return;
            }

            _isPasswordError = value;
            OnPropertyChanged(nameof(IsPasswordError));
        }
        get => _isPasswordError;
    }

    public string PasswordErrorText
    {
        set
        {
            if (string.Equals(_passwordErrorText, value, StringComparison.Ordinal))
            {
                return;
            }

            _passwordErrorText = value;
            OnPropertyChanged(nameof(PasswordErrorText));
        }
        get => _passwordErrorText;
    }

    #endregion

    #region constructor

    public OnboardingStepOneViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading,
        ILoggingService logging, IPlatformService platform, INavigationService navigation,
        ILocalNotificationService localNotification, IAlertService alert, IProfileService profile,
        IAuthenticationService authentication, IBrowser browser, IAnalyticsService analytics)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification, alert, profile, authentication)
    {
        _browser = browser;
        _analytics = analytics;

        // Set to the "required" texts at construction. InitAsync later replaces all four fields
        // with string.Empty.
        EmailErrorText = Strings.EmailIsRequired;
        PasswordErrorText = Strings.PasswordIsRequired;
    }

    #endregion

    #region Lifecycle

    public override Task InitAsync()
    {
        // Clears the flags first, so no field is highlighted while its text is being emptied.
        IsEmailError = IsPasswordError = false;

        Email = Password = EmailErrorText = PasswordErrorText = string.Empty;

        // The base initialization runs after this screen's own state has been reset.
        return base.InitAsync();
    }

    #endregion

    #region Commands

    [RelayCommand]
    private Task AccountRecoveryAsync() => _navigation.GoToAsync("AccountRecoveryViewModel",true);

    [RelayCommand]
    private Task SignInAsync() => _navigation.GoToAsync("LoginWithEmailViewModel", true);

    [RelayCommand]
    private Task TermsOfServiceAsync() =>
        _browser.OpenAsync("https://www.app-legal.example/terms-and-conditions", BrowserLaunchMode.SystemPreferred);

    [RelayCommand]
    private Task PrivacyPolicyAsync() => 
        _browser.OpenAsync("https://www.app-legal.example/privacy-policy", BrowserLaunchMode.SystemPreferred);
    

    [RelayCommand]
    private async Task CreateAccountAsync()
    {
        // Logged before any validation, so every tap is counted, including taps that then fail a
        // check.
        _analytics.LogEvent("sign_up_button_tapped");
        
        // Trimmed but not lower-cased, unlike the email-login screen. The checks below therefore
        // see the address in the casing the user typed.
        Email = Email?.Trim();
        // Each check returns on failure, so only the first problem is reported. Fixing it and
        // tapping again reveals the next one.
        if (string.IsNullOrEmpty(Email))
        {
            IsEmailError = true;
            EmailErrorText = Strings.EmailIsRequired;
            return;
        }

        if (!EmailValidator.IsValid(Email))
        {
            IsEmailError = true;
            EmailErrorText = Strings.InvalidEmailFormat;
            return;
        }

        if (string.IsNullOrEmpty(Password))
        {
            IsPasswordError = true;
            PasswordErrorText = Strings.PasswordIsRequired;
            return;
        }

        // Length counts characters, so "abcdefg" (7) is rejected and "abcdefgh" (8) passes.
        if (Password.Length < 8)
        {
            IsPasswordError = true;
            PasswordErrorText = $"The Password must be a minimum length of 8 characters.";
            return;
        }

        await GetFromApiAsync(async () =>
        {
            var response = await _authentication.SignUpAsync(new SignUpRequest(Email, Password));
            // On failure the account is not created. The first error description is shown under
            // the email field and the method returns without signing in.
            if (!response.Succeeded)
            {
                EmailErrorText = response?.Errors?.First()?.Description;
                IsEmailError = true;
                return;
            }

            // Signs in with the same credentials just registered, using OnAccountCreated as the
            // completion callback.
            await LoginProcessAsync(Email, Password, OnAccountCreated);
        }, true
        );
    }

    /// <summary>
    /// Ignores the route and parameters it is given and always opens profile-photo registration.
    /// </summary>
    private Task OnAccountCreated(string navigationAction, Tuple<string,string> parameters)
    {
        // Records the account-creation step, with the current Email value logged as the username.
        _analytics.LogEvent("user_account_creation", new Dictionary<string, string>
        {
            { "step", "Step 1 - Set up user and password" },
            {"username", Email}
        });
        return _navigation.GoToAsync("ProfilePhotoRegistrationViewModel", true);
    }

    #endregion

}
