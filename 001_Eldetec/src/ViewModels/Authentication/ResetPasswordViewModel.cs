/*
 * Lets a user finish a password reset with a confirmation code and then signs them straight in.
 * Email arrives as the "email" navigation query parameter. Reset checks the password fields and
 * code, sends them in a ForgotPasswordRequest and, on success, shows a popup. Closing that popup
 * starts LoginProcessAsync with the same email and new password, and OnCompleteAction navigates to
 * the route it hands back. Failures land in PasswordErrorText and IsPasswordError.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Request;
using Eldetec.Pages.Popup;
using Eldetec.Services.Alert;
using Eldetec.Services.Authentication;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;
using Eldetec.ViewModels.Popup;
using RGPopup.Maui.Services;
using Strings = Eldetec.Resources.Strings;

namespace Eldetec.ViewModels.Authentication;

[QueryProperty(nameof(Email), "email")]
public partial class ResetPasswordViewModel : AuthenticationViewModelBase
{
	bool _isPasswordError;

	public bool IsPasswordError
	{
		get => _isPasswordError;
		set => SetProperty(ref _isPasswordError, value);
	}

	bool _isConfirmPasswordError;

	public bool IsConfirmPasswordError
	{
		get => _isConfirmPasswordError;
		set => SetProperty(ref _isConfirmPasswordError, value);
	}

	string? _password;

	public string? Password
	{
		get => _password;
		set => SetProperty(ref _password, value);
	}

	string? _passwordErrorText;

	public string? PasswordErrorText
	{
		get => _passwordErrorText;
		set => SetProperty(ref _passwordErrorText, value);
	}

	string? _confirmPassword;

	public string? ConfirmPassword
	{
		get => _confirmPassword;
		set => SetProperty(ref _confirmPassword, value);
	}

	string? _confirmPasswordText;

	public string? ConfirmPasswordText
	{
		get => _confirmPasswordText;
		set => SetProperty(ref _confirmPasswordText, value);
	}

	string? _code;

	public string? Code
	{
		get => _code;
		set => SetProperty(ref _code, value);
	}

	string? _codeErrorText;

	public string? CodeErrorText
	{
		get => _codeErrorText;
		set => SetProperty(ref _codeErrorText, value);
	}

	bool _isCodeError;

	public bool IsCodeError
	{
		get => _isCodeError;
		set => SetProperty(ref _isCodeError, value);
	}

	string? _email;

	public string? Email
	{
		get => _email;
		set => SetProperty(ref _email, value);
	}

	public ResetPasswordViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification, IAlertService alert, IProfileService profile, IAuthenticationService authentication)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification, alert, profile, authentication)
	{ }

    /// <summary>
    /// Checks run in a fixed order and stop at the first failure, so one tap sets at most one
    /// error: missing password, then missing confirmation, then mismatch, then missing code.
    /// </summary>
    [RelayCommand]
	async Task Reset()
	{
		if (string.IsNullOrEmpty(Password))
		{
			PasswordErrorText = "Password is required";
			IsPasswordError = true;
			return;
		}

		if (string.IsNullOrEmpty(ConfirmPassword))
		{
			ConfirmPasswordText = "Confirm Password is required";
			IsConfirmPasswordError = true;
			return;
		}

		// string.Equals here is an ordinal, case-sensitive comparison, and Password is known to be
		// non-empty from the first check.
		if (!Password.Equals(ConfirmPassword))
		{
			ConfirmPasswordText = "Passwords do not match";
			IsConfirmPasswordError = true;
			return;
		}

		if (string.IsNullOrEmpty(Code))
		{
			CodeErrorText = "Confirmation code is required";
			IsCodeError = true;
			return;
		}

		await GetFromApiAsync(async () =>
		{
			var model = new ForgotPasswordRequest { Code = Code, Email = Email, Password = Password };

			var response = await _authentication.ResetPasswordAsync(model);

			// A failed response's message goes under the password field, the same place OnError
			// puts a thrown exception's message.
			if (response.IsSuccess)
			{
				await ShowSuccessPopup(model);
			}
			else
			{
				PasswordErrorText = response.Message;
				IsPasswordError = true;
			}
		}, true, OnError);
	}

	/// <summary>
	/// Ignores the parameters tuple and only navigates to the given route; the method has this
	/// signature so it can be passed to LoginProcessAsync as the completion callback.
	/// </summary>
	Task OnCompleteAction(string navigationValue, Tuple<string, string>? parameters)
	{
		return _navigation.GoToAsync(navigationValue, true);
	}

	void OnError(Exception ex)
	{
		PasswordErrorText = ex.Message;
		IsPasswordError = true;
	}

	Task ShowSuccessPopup(ForgotPasswordRequest request)
	{
		// With CloseWhenBackgroundIsClicked false, tapping outside the popup cannot dismiss it.
		var page = new EldetecPopupPage(new EldetecPopupViewModel(_cache, _dialog, _loading, _logging, _platform, _navigation, _localNotification)
        {
			TitleText = Strings.Strings.Success,
			Message = Strings.Strings.PasswordResetSuccess,
            ButtonText = Strings.Strings.Log_In,
			CloseWhenBackgroundIsClicked = false
		});

		// Login runs from here, using the request's email and new password. The handler fires on
		// each disappearance of this popup page instance.
		page.Disappearing += async (_, _) =>
		{
			await GetFromApiAsync(async () =>
			{
				await LoginProcessAsync(request.Email, request.Password, OnCompleteAction);
			}, false, null, true);
		};

		// The returned task completes once the popup is pushed, not after the login, which runs
		// later from Disappearing.
		return PopupNavigation.Instance.PushAsync(page);
	}
}
