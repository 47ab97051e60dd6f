/*
 * Shared base for page view models that holds the services each one receives through its
 * constructor, the lifecycle hooks a page calls, and helpers for API loading, back navigation,
 * logout and support feedback by email. IsBusy drives a shared loading overlay through a counter,
 * so the overlay is shown when the count leaves zero and hidden when it returns to zero. On iOS,
 * feedback takes two steps: ShareFeedBackAsync collects the mail apps that can be opened and hands
 * them to the view through DisplayFeedbackOptionsAction, and the view then calls
 * OnIOSDisplayChosenEmail with the user's pick. Other platforms compose through the system email
 * API directly.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Helpers;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Eldetec.ViewModels;

public abstract partial class BaseViewModel : ObservableObject
{
    #region - Fields -

    private const string SupportEmail = "support@app.example";

    protected readonly ICacheService _cache;
    protected readonly IDialogService _dialog;
    protected readonly ILoggingService _logging;
    protected readonly ILoadingService _loading;
    protected readonly IPlatformService _platform;
    protected readonly INavigationService _navigation;
    protected readonly ILocalNotificationService _localNotification;
    /// <summary>
    /// Keys are the labels shown to the user and values are URL scheme prefixes. A key must parse
    /// as an IosEmailProviders name once " Mail" is removed, so "Yahoo Mail" gives Yahoo. The Apple
    /// entry has no scheme and ends up in the system composer.
    /// </summary>
    protected readonly Dictionary<string, string> _emailOptions = new()
    {
        { IosEmailProviders.Gmail.ToString(), "googlegmail://" },
        { IosEmailProviders.Outlook.ToString(), "ms-outlook://" },
        { $"{IosEmailProviders.Yahoo} Mail", "ymail://" },
        { $"{IosEmailProviders.Apple} Mail", "" },
    };

    private readonly string _eldetecFeedbackSubject = "Eldetec Feedback";

    /// <summary>
    /// Number of outstanding busy requests; the loading overlay stays visible while it is above
    /// zero.
    /// </summary>
    private int _taskCount;
    private bool _isBusy;
    private Action<string[], string> _displayFeedbackOptionsAction;
    private Action<string, string, string, Action> _displayAlertAction;

    /// <summary>
    /// Set to true after GetFromApiAsync completes a fetch and to false after a fetch throws, so
    /// derived view models can tell whether data arrived.
    /// </summary>
    protected bool HasLoadedApiData;

    #endregion

    #region - Properties -

    public virtual string Title { get; }
    /// <summary>
    /// Repeated sets of the same value return early, so the overlay counter only moves on a real
    /// transition, and it moves before PropertyChanged is raised.
    /// </summary>
    public bool IsBusy
    {
        get => _isBusy;
        set
        {
            if (_isBusy == value)
                return;

            var oldValue = IsBusy;
            _isBusy = value;
            var newValue = IsBusy;
            OnIsBusyChanged(oldValue, newValue);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Derived view models override this so that BackAsync pops the whole stack instead of going up
    /// one level.
    /// </summary>
    public virtual bool BackCommandPopsToRoot => false;

    /// <summary>
    /// Sends request to the View to display AlertDialog with options for the user to send feedback.
    /// The string[] is a collection of Emails that are available on the device.
    /// The string is the subject of the email.
    /// </summary>
    public Action<string[], string> DisplayFeedbackOptionsAction
    {
        get => _displayFeedbackOptionsAction;
        set
        {
            if (Equals(_displayFeedbackOptionsAction, value))
                return;

            _displayFeedbackOptionsAction = value;

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The view assigns this handler, which receives the title, the description, the accept label
    /// and the callback to run on acceptance. While it is null, DisplayAlert does nothing.
    /// </summary>
    public Action<string, string, string, Action> DisplayAlertAction
    {
        get => _displayAlertAction;
        set
        {
            if (Equals(_displayAlertAction, value))
                return;

            _displayAlertAction = value;

            OnPropertyChanged();
        }
    }

    #endregion

    #region - Constructor -

    public BaseViewModel(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification)
    {
        _cache = cache;
        _dialog = dialog;
        _logging = logging;
        _loading = loading;
        _platform = platform;
        _navigation = navigation;
        _localNotification = localNotification;
    }

    #endregion

    #region - Virtual Methods -

    /// <summary>
    /// No-op defaults for the lifecycle hooks; subclasses override only the ones they need.
    /// </summary>
    public virtual Task InitAsync() => Task.CompletedTask;

    public virtual void OnAppearing(){}

    public virtual void OnDissappearing(){}

    public virtual bool OnBackButtonPressed() =>  false;

    #endregion

    #region - Protected Methods -

    /// <summary>
    /// The fetch runs with an optional spinner. Any exception goes to onError first, is then logged
    /// and shown as a toast according to the flags, and HasLoadedApiData records the outcome. The
    /// finally block clears IsBusy even when showLoadingSpinner was false, which hides the overlay
    /// only if this view model had raised the counter.
    /// </summary>
    protected async Task GetFromApiAsync(
        Func<Task> fetchAction,
        bool showLoadingSpinner = false,
        Action<Exception> onError = null,
        bool showToastOnError = true,
        bool logError = true)
    {
        try
        {
            if (showLoadingSpinner)
                IsBusy = true;

            await fetchAction?.Invoke();
            HasLoadedApiData = true;
        }
        catch(Exception ex)
        {
            onError?.Invoke(ex);
            if (logError)
                _logging.Log(ex);

            HasLoadedApiData = false;

            if(showToastOnError)
                _dialog.ShowToast(ExceptionHelper.GetReadableErrorMessage(ex), ToastType.Error, ToastLength.Long);
        }
        finally
        {
            IsBusy = false;
        }
    }

    #endregion

    /// <summary>
    /// The toolkit generates BackCommand from this method. Navigation exceptions are caught and
    /// ignored, so a failed pop leaves the page where it is without any message.
    /// </summary>
    [RelayCommand]
    public virtual async Task BackAsync()
    {
        try
        {
            if (BackCommandPopsToRoot)
                await _navigation.PopToRootAsync();
            else
                await _navigation.GoToAsync("..");
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Notifications and the whole cache are cleared before any navigation, so the login page
    /// starts without the previous user's data. The status bar is styled, the stack is popped to
    /// root without animation, and then the login route is pushed.
    /// </summary>
    public async Task LogUserOutAsync(bool changeToLoginPresentation = true)
    {
        await _localNotification.CancelAllNotifications();
        await _cache.InvalidateAll();

        if(changeToLoginPresentation)
        {
            _platform.SetStatusBarStyle(AppConstants.White, true);
            await _navigation.PopToRootAsync(false);
            await _navigation.GoToAsync("LoginWithEmailViewModel");
        }
    }

    public async Task OnIOSDisplayChosenEmail(string emailOption, string subject)
    {
        var provider = (IosEmailProviders)Enum.Parse(typeof(IosEmailProviders), emailOption.Replace(" Mail", string.Empty));
        var emailSubject = !string.IsNullOrEmpty(subject) ? subject : _eldetecFeedbackSubject;
        switch (provider)
        {
            case IosEmailProviders.Gmail:
                var gmail = _emailOptions.GetValueOrDefault(emailOption);
                gmail = $"{gmail}co?to={SupportEmail}&subject={emailSubject}";
                await Launcher.OpenAsync(gmail);
                break;

            case IosEmailProviders.Outlook:
                var outlook = _emailOptions.GetValueOrDefault(emailOption);
                outlook = $"{outlook}compose?to={SupportEmail}&subject={emailSubject}";
                await Launcher.OpenAsync(outlook);
                break;

            case IosEmailProviders.Yahoo:
                var yahoo = _emailOptions.GetValueOrDefault(emailOption);
                yahoo = $"{yahoo}mail/compose?subject={emailSubject}&to={SupportEmail}";
                await Launcher.OpenAsync(yahoo);
                break;

            default:
                await SendDefaultEmailMessage(emailSubject);
                break;
        }
    }

    /// <summary>
    /// The toolkit generates ShareFeedBackCommand from this method. On iOS it lists every option
    /// whose scheme the launcher reports as openable, and it adds Apple Mail unconditionally
    /// because that entry has no scheme.
    /// </summary>
    [RelayCommand]
    private async Task ShareFeedBackAsync(string subject = null)
    {
        if (DeviceInfo.Platform == DevicePlatform.iOS)
        {
            var emailsAvailable = new List<string>();
            foreach (var emailOption in _emailOptions)
            {
                if((!string.IsNullOrEmpty(emailOption.Value)
                    && await Launcher.CanOpenAsync(emailOption.Value))
                   || emailOption.Key.Contains(IosEmailProviders.Apple.ToString()))
                    emailsAvailable.Add(emailOption.Key);
            }

            // The subject is passed on as received, possibly null; OnIOSDisplayChosenEmail applies
            // the default subject later.
            DisplayFeedbackOptionsAction?.Invoke(emailsAvailable.ToArray(), subject);
        }
        else
        {
            var emailSubject = !string.IsNullOrEmpty(subject) ? subject : _eldetecFeedbackSubject;
            await SendDefaultEmailMessage(emailSubject);
        }
    }

    protected void DisplayAlert(string title,
        string description,
        string accept = null,
        Action onAcceptanceMethod = null)
    {
        DisplayAlertAction?.Invoke(title, description, accept, onAcceptanceMethod);
    }

    #region - Private Methods -

    /// <summary>
    /// Builds a message to the support address with an empty body. Exceptions thrown synchronously
    /// while building or starting composition are swallowed and a completed task is returned. A
    /// fault raised later inside the returned task still reaches the caller's await.
    /// </summary>
    private Task SendDefaultEmailMessage(string subject)
    {
        try
        {
            var message = new EmailMessage
            {
                Subject = subject,
                Body = string.Empty,
                To = new List<string>
                {
                    SupportEmail
                }
            };

            return Email.ComposeAsync(message);
        }
        catch
        {
        }

        return Task.CompletedTask;
    }


    /// <summary>
    /// Maps each busy transition onto the shared overlay counter.
    /// </summary>
    private void OnIsBusyChanged(bool oldValue, bool newValue)
    {
        if (newValue)
            ShowBusy();
        else
            HideBusy();
    }

    /// <summary>
    /// The first increment from zero shows the overlay; later increments only add to the count.
    /// </summary>
    private void ShowBusy()
    {
        Interlocked.Increment(ref _taskCount);

        if (_taskCount == 1)
            _loading.Show();
    }

    /// <summary>
    /// A hide with nothing counted is ignored, so the count never goes below zero; the overlay
    /// hides when the count drops back to zero.
    /// </summary>
    private void HideBusy()
    {

        if (_taskCount == 0)
            return;

        Interlocked.Decrement(ref _taskCount);

        if (_taskCount == 0)
            _loading.Hide();
    }

    #endregion
}
