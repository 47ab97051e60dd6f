/*
 * Handles sign-in by email and password: it holds the two inputs and their per-field error state
 * as bindable properties and exposes relay commands for login, account recovery, sign-up, support
 * and the two legal pages. InitAsync clears every field and flag and then calls the base
 * LogUserOutAsync. LoginAsync validates locally and only then hands the credentials to the base
 * GetFromApiAsync and LoginProcessAsync. Those base methods call back into OnCompleteAction to
 * navigate onward, or into OnLoginError on failure.
 */
using Eldetec.Services.Cache; using Eldetec.Services.Dialog; using Eldetec.Services.Loading; using Eldetec.Services.Logging; using Eldetec.Services.Platform; using Eldetec.Services.Navigation; using Eldetec.Services.Notification; using Eldetec.Services.Alert; using Eldetec.Services.Profile; using Eldetec.Services.Authentication; using Eldetec.Utilities.Validators; using Eldetec.Resources.Strings; using Eldetec.Utilities.Enums; using CommunityToolkit.Mvvm.Input; using Microsoft.Maui.ApplicationModel;

namespace Eldetec.ViewModels.Authentication;

public partial class LoginWithEmailViewModel : AuthenticationViewModelBase
{

    #region private members

    private string _email;
    private string _password;
    private bool _isEmailError;
    private string _emailErrorText;
    private bool _isPasswordError;
    private string _passwordErrorText;
    /// <summary>
    /// Used only by the terms-of-service and privacy-policy commands to open those pages outside
    /// the app.
    /// </summary>
    private readonly IBrowser _browser;

    #endregion

    #region properties

    public string Email
    {
        // Ordinal comparison means only an exact character change raises PropertyChanged, so
        // re-assigning the same text, such as a re-trimmed email, does not notify the view again.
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

    public override bool BackCommandPopsToRoot => true;

    #endregion

    #region constructor

    public LoginWithEmailViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading,
        ILoggingService logging, IPlatformService platform, INavigationService navigation,
        ILocalNotificationService localNotification, IAlertService alert, IProfileService profile,
        IAuthenticationService authentication, IBrowser browser)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification, alert, profile, authentication)
    {
        _browser = browser;
    }

    #endregion

    #region Lifecycle

    public override async Task InitAsync()
    {

        // A chained assignment passes string.Empty to each setter in turn, so all four fields end
        // up empty. The error flags are then cleared so no highlight from a previous visit
        // remains.
        Email = Password = EmailErrorText = PasswordErrorText = string.Empty;
        IsEmailError = IsPasswordError = false;

        // Runs only after the fields are reset, and passes false for changeToLoginPresentation.
        await LogUserOutAsync(changeToLoginPresentation: false);
    }

    #endregion

    #region Commands

    [RelayCommand]
    private async Task LoginAsync()
    {
        Email = Email?.Trim()?.ToLower();
        bool error = false;
        // Both checks run without returning in between, so an invalid email and an empty password
        // are flagged together in one tap.
        if (!EmailValidator.IsValid(Email))
        {
            EmailErrorText = Strings.InvalidEmailFormat;
            IsEmailError = true;
            error = true;
        }

        if (string.IsNullOrEmpty(Password))
        {
            PasswordErrorText = Strings.PasswordIsRequired;
            IsPasswordError = true;
            error = true;
        }

        if (error)
        {
            return;
        }

        // The lambda runs inside the base GetFromApiAsync, with OnLoginError passed as its error
        // callback. LoginProcessAsync receives OnCompleteAction and calls it with the route to
        // open next.
        await GetFromApiAsync(async () =>
        {
            await LoginProcessAsync(Email, Password, OnCompleteAction);
        }, true, OnLoginError);
    }

    /// <summary>
    /// Appends a single query pair to the route. For example, "X" with ("id", "5") becomes
    /// "X?id=5".
    /// </summary>
    private async Task OnCompleteAction(string navigationValue, Tuple<string, string> parameters)
    {
        if (parameters != null)
        {
            navigationValue += $"?{parameters.Item1}={parameters.Item2}";
        }

        // The match is exact, so a dashboard route that had parameters appended
        // ("DashboardViewModel?a=b") takes the else branch.
        if (navigationValue == "DashboardViewModel")
        {
            // The flag write is awaited before navigation starts, so it is already stored when the
            // dashboard route is requested.
            await _cache.InsertObjectAsync<bool>("HasSeenPaywall", false);
            await _navigation.GoToAsync(navigationValue, false);
        }
        else
        {
            await _navigation.GoToAsync(navigationValue, true);
        }
    }

    private void OnLoginError(Exception e)
    {
        _dialog.ShowToast(Strings.Your_email_or_password_are_incorrect__Please_try_again_, ToastType.Error,
            ToastLength.Long);
        // The texts are emptied while both flags are set, so both fields are highlighted with no
        // per-field message and the toast carries the explanation.
        EmailErrorText = PasswordErrorText = string.Empty;
        IsEmailError = IsPasswordError = true;
    }

    /// <summary>
    /// A relative route that starts with "../".
    /// </summary>
    [RelayCommand]
    private Task AccountRecoveryAsync() => _navigation.GoToAsync("../AccountRecoveryViewModel", true);

    /// <summary>
    /// A route of ".." alone, used here as the path to sign-up.
    /// </summary>
    [RelayCommand]
    private Task SignupAsync() => _navigation.GoToAsync("..", true);

    [RelayCommand]
    private Task TermsOfServiceAsync() =>
        _browser.OpenAsync("https://www.app-legal.example/terms-and-conditions", BrowserLaunchMode.SystemPreferred);

    [RelayCommand]
    private Task PrivacyPolicyAsync() =>
        _browser.OpenAsync("https://www.app-legal.example/privacy-policy", BrowserLaunchMode.SystemPreferred);

    /// <summary>
    /// A relative route, built like the one for account recovery.
    /// </summary>
    [RelayCommand]
    private Task SupportAsync() => _navigation.GoToAsync("../SupportViewModel", true);

    #endregion

}
