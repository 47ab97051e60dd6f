/*
 * Shows the support options and opens a pre-filled email to a fixed support address. The
 * constructor builds three option rows, and SupportOptionSelected sends the chosen row's
 * EmailTypes value to SendEmailAsync. On iOS, SendEmailAsync lists the mail apps that can be
 * opened through DisplayEmailOptionsAction, and the chosen name comes back through
 * DisplayEmailProviderAsync. That method builds a provider-specific compose URI or falls back to
 * the system composer. Other platforms go straight to the system composer.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Eldetec.Models.Response;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Helpers;
using System.Collections.ObjectModel;
using Eldetec.ViewModels.Shared.Cells;
using System.Timers;
using Eldetec.Resources.Strings;
using Eldetec.Models.Data;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel;

namespace Eldetec.ViewModels.Shared;

public partial class SupportViewModel : BaseViewModel
{
	#region Private Fields

	/// <summary>
	/// The single recipient used by every path, both in the compose URIs and in the system
	/// composer.
	/// </summary>
	private const string SupportDestinationAddress = "support@app-helpdesk.example";

	private ObservableCollection<SupportCellViewModel> _supportOptions = new();
	private readonly IAppInfo _appInfo;
	private readonly IDeviceInfo _deviceInfo;
	/// <summary>
	/// Set from outside; if it is unset, SendEmailAsync drops the iOS provider list and nothing
	/// opens.
	/// </summary>
	private Action<string[], EmailTypes> _displayEmailOptionsAction;

	#endregion

	#region Properties

	public ObservableCollection<SupportCellViewModel> SupportOptions
	{
		get => _supportOptions;
		set
		{
			if(Equals(_supportOptions, value))
				return;

			_supportOptions = value;
			OnPropertyChanged();
		}
	}

	public Action<string[], EmailTypes> DisplayEmailOptionsAction
	{
		get => _displayEmailOptionsAction;
		set
		{
			if(Equals(_displayEmailOptionsAction, value))
				return;

			_displayEmailOptionsAction = value;
			OnPropertyChanged();
		}
	}

	#endregion

	#region Constructor

	public SupportViewModel(ICacheService cache,
		IDialogService dialog,
		ILoadingService loading,
		ILoggingService logging,
		IPlatformService platform,
		INavigationService navigation,
		ILocalNotificationService localNotification,
		IAppInfo appInfo,
		IDeviceInfo deviceInfo) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
	{
		_appInfo = appInfo;
		_deviceInfo = deviceInfo;

		// Each row carries a distinct EmailTypes value, which later selects the subject and body
		// of the email.
		SupportOptions.Add(new SupportCellViewModel(Strings.Report_A_Problem, "\uF188", Strings.Report_A_Problem_Description_Text, EmailTypes.ReportProblem));
		SupportOptions.Add(new SupportCellViewModel(Strings.Submit_Feedback, "\uF4A4", Strings.Submit_Feedback_Description_Text, EmailTypes.Feedback));
		SupportOptions.Add(new SupportCellViewModel(Strings.App_Questions, "\uF059", Strings.App_Questions_Description_Text, EmailTypes.AppQuestions));
	}

	#endregion

	#region Methods

	public override async Task InitAsync()
	{
		// The status bar style is applied before the base initialisation runs.
		_platform.SetStatusBarStyle(AppConstants.White, true);
		await base.InitAsync();
	}

    /// <summary>
    /// Takes a provider name from the list given to DisplayEmailOptionsAction, along with the
    /// original email type.
    /// </summary>
    public async Task DisplayEmailProviderAsync(string emailOption, EmailTypes emailType)
        => await DisplayIosSpecificEmailProvider(emailOption, emailType);

    #endregion

    #region Commands

    [RelayCommand]
    private async Task SupportOptionSelected(SupportCellViewModel option)
    {
        // A null selection or a Default row does nothing. Exceptions from sending are logged and
        // shown as a long error toast.
        if(option is null)
            return;

        try
        {
            if(option.EmailType is EmailTypes.Default)
                return;

            await SendEmailAsync(option.EmailType);
        }
        catch (Exception ex)
        {
            _logging.Log(ex);
            _dialog.ShowToast(ExceptionHelper.GetReadableErrorMessage(ex), ToastType.Error, ToastLength.Long);
        }

    }
    #endregion

    #region Private Helpers

    private async Task SendEmailAsync(EmailTypes emailType)
	{
        // Only iOS offers a choice of mail app, while other platforms go straight to the system
        // composer.
        if(_deviceInfo.Platform == DevicePlatform.iOS)
        {
            //Detecting all available email providers for email client.
            List<string> emailsAvailable = new List<string>();

            foreach (var emailOption in _emailOptions)
            {
                // The && operator means an empty URI skips CanOpenAsync and counts as not
                // openable.
                bool canOpen = !string.IsNullOrEmpty(emailOption.Value) && await Launcher.CanOpenAsync(emailOption.Value);

                if(canOpen is false)
                {
                    //Apple mail is the default client, so it is always listed.
                    if(!emailOption.Key.Contains(IosEmailProviders.Apple.ToString()))
                        continue;
                }

                emailsAvailable.Add(emailOption.Key);
            }
            DisplayEmailOptionsAction?.Invoke(emailsAvailable.ToArray(), emailType);
        }
        else
            await SendDefaultEmailMessageAsync(emailType);
    }

    private async Task DisplayIosSpecificEmailProvider(string emailOption, EmailTypes emailType)
    {
        // Removing " Mail" turns a name such as "Outlook Mail" into the enum name "Outlook".
        // Enum.Parse throws for a name that matches no IosEmailProviders value.
        IosEmailProviders selectedEmail = (IosEmailProviders)Enum.Parse(typeof(IosEmailProviders), emailOption.Replace(" Mail", string.Empty));
        // Subject and body are escaped once here and shared by all three URI templates below.
        string subject = Uri.EscapeDataString(GetEmailSubject(emailType));
        string body = Uri.EscapeDataString(GetEmailBody(emailType));

        switch (selectedEmail)
        {
            case IosEmailProviders.Gmail:
                // Each case takes the stored URI prefix for this name and appends its own compose
                // path and query.
                var gmailUri = _emailOptions.GetValueOrDefault(emailOption);

                // Subject and body are URL escaped before they are inserted into the URI.
                gmailUri = $"{gmailUri}co?to={SupportDestinationAddress}&subject={subject}&body={body}";
                await Launcher.OpenAsync(gmailUri);
                break;
            case IosEmailProviders.Outlook:
                var outLookUri = _emailOptions.GetValueOrDefault(emailOption);

                outLookUri = $"{outLookUri}compose?to={SupportDestinationAddress}&subject={subject}&body={body}";
                await Launcher.OpenAsync(outLookUri);
                break;
            case IosEmailProviders.Yahoo:
                var yahooUri = _emailOptions.GetValueOrDefault(emailOption);

                yahooUri = $"{yahooUri}mail/compose?subject={subject}&to={SupportDestinationAddress}&body={body}";
                await Launcher.OpenAsync(yahooUri);
                break;
            // Any other provider, Apple included, uses the system composer.
            default:
                await SendDefaultEmailMessageAsync(emailType);
                break;
        }
    }

    private Task SendDefaultEmailMessageAsync(EmailTypes emailType)
    {
        // Subject and body are left unescaped here because EmailMessage takes plain text, not a
        // URI.
        string subject = GetEmailSubject(emailType);
        string body = GetEmailBody(emailType);

        try
        {
            // The catch only covers exceptions thrown while ComposeAsync is starting, and in that
            // case a completed task is returned.
            return Email.ComposeAsync(new EmailMessage
            {
                Subject = subject,
                Body = body,
                To = new List<string> { SupportDestinationAddress }
            });
        }
        catch { }

        return Task.CompletedTask;
    }

    /// <summary>
    /// The subject is the same localized string as the row's title, and Default gives an empty
    /// subject.
    /// </summary>
    private string GetEmailSubject(EmailTypes emailType)
    {
        switch(emailType)
        {
            case EmailTypes.ReportProblem:
                return Strings.Report_A_Problem;
            case EmailTypes.Feedback:
                return Strings.Submit_Feedback;
            case EmailTypes.AppQuestions:
                return Strings.App_Questions;
            default:
                return string.Empty;
        }
    }

    private string GetEmailBody(EmailTypes emailType)
    {
        // Only ReportProblem gets a body. It fills placeholders 0 to 4 of the localized template,
        // in order, with the app version and build, OS version, device model, local short time and
        // the standard time zone name.
        if (emailType is EmailTypes.ReportProblem)
        {
            string appVersion = $"v.{_appInfo.VersionString} ({_appInfo.BuildString})";
            string deviceVersion = DeviceInfo.VersionString;
            string model = DeviceInfo.Model;
            string time = DateTime.Now.ToShortTimeString();
            // StandardName gives the standard name even while daylight saving time is in effect.
            string timezone = TimeZoneInfo.Local.StandardName;

            return string.Format(Strings.Report_Problem_Email_Instructions, appVersion, deviceVersion, model, time, timezone);
        }
        else
            return string.Empty;
    }

    #endregion
}
