/*
 * Lists the device's contacts with their connection status, ten at a time, and lets the user
 * invite a contact, confirm a pending connection or buy a gift subscription for one. InitAsync
 * reads the cached profile to get a country code and fetches all device contacts once into
 * _contactsList. LoadContactsAsync then filters them by Search, sorts them, takes one page, asks
 * the connections service for that page's statuses and wraps each contact in a cell. Refresh,
 * search and load-more all go through LoadContactsAsync and share _currentPage, _canLoadMore, _cts
 * and Items. Invite and gift first pick a phone number, which is normalized to +country form, and
 * an optional email.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Maui.Core.Extensions;
using Plugin.InAppBilling;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Controls;
using Eldetec.Models.Data;
using Contact = Eldetec.Models.Data.Contact;
using ContactEmail = Eldetec.Models.Data.ContactEmail;
using ContactPhone = Eldetec.Models.Data.ContactPhone;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Constants;
using Eldetec.Services.Cache;
using Eldetec.Services.Sms;
using Eldetec.Services.Dialog;
using Eldetec.Services.Alert;
using Eldetec.Services.Contacts;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Platform;
using Eldetec.Services.Connection;
using Eldetec.ViewModels.Connections.Cells;
using Eldetec.Utilities.Extensions;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using System.ComponentModel;


namespace Eldetec.ViewModels.Connections;

[QueryProperty(nameof(GiftModeParam), GiftModeKey)]
public partial class ContactsViewModel(
    ICacheService cache,
    IDialogService dialog,
    ILoadingService loading,
    ILoggingService logging,
    IPlatformService platform,
    INavigationService navigation,
    ILocalNotificationService localNotification,
    ISmsService sms,
    IInAppBilling inAppBilling,
    IAlertService alert,
    IDeviceInfo deviceInfo,
    IContactsService contacts,
    IConnectionsService connections) : BaseViewModel(cache, dialog, loading, logging, platform, navigation, localNotification)
{
	/// <summary>
	/// Query parameter name; QueryProperty routes its value into GiftModeParam.
	/// </summary>
	public const string GiftModeKey = nameof(GiftModeParam);

	private readonly ISmsService _sms = sms;
	private readonly IAlertService _alert = alert;
	private readonly IContactsService _contacts = contacts;
	private readonly IDeviceInfo _deviceInfo = deviceInfo;
	private readonly IConnectionsService _connections = connections;
	private readonly IInAppBilling _inAppBilling = inAppBilling;

	private int _currentPage = 0;
	/// <summary>
	/// Page n covers sorted contacts n*10 through n*10+9, so page 2 skips 20 and takes 10.
	/// </summary>
	private int _pageSize = 10;
	/// <summary>
	/// Cleared when a page comes back empty, which stops LoadMoreAsync from asking again.
	/// </summary>
	private bool _canLoadMore = true;
	/// <summary>
	/// Replaced on each load, and the previous source is cancelled first so an older status request
	/// ends early.
	/// </summary>
	private CancellationTokenSource? _cts;

	/// <summary>
	/// Used to format and parse phone numbers and sent with each ContactRequest.
	/// </summary>
	private string? _countryCode = null;
	private EldetecUserModel? _profile = null;

	/// <summary>
	/// Stays null if fetching fails, and then every load ends with no items.
	/// </summary>
	private IEnumerable<Contact>? _contactsList = null;

	private string? _search;
	private bool _isLoading;
	private bool _isSearching;
	private bool _isRefreshing;
	private bool _giftMode;
	private ObservableCollection<ContactCellViewModel>? _items;

	public string? GiftModeParam
	{
		set
		{
			// A null value is ignored; any other value must parse as a bool, or bool.Parse throws.
			if (value is null)
			{
				return;
			}

			GiftMode = bool.Parse(value);
		}
	}

    /// <summary>
    /// True from 1 February inclusive to 1 March exclusive of the current year, in local time;
    /// PurchaseGiftAsync uses it to choose the product.
    /// </summary>
    private bool _isValentineGift => DateTime.Now >= new DateTime(DateTime.Today.Year, 2, 1) 
                                  && DateTime.Now < new DateTime(DateTime.Today.Year, 3, 1);

	#region Public Properties

	public string? Search
	{
		get => _search;
		set
		{
			if (string.Equals(_search, value, StringComparison.Ordinal))
			{
				return;
			}
			string? oldValue = Search;
			_search = value;
			string? newValue = Search;
			// OnSearchChanged runs before the change notification, so clearing the text reloads
			// the full list; non-empty text only loads through the search command.
			OnSearchChanged(oldValue, newValue);
			OnPropertyChanged();
		}
	}

	public bool IsLoading
	{
		get => _isLoading;
		set
		{
			if (_isLoading == value)
			{
				return;
			}
			_isLoading = value;
			OnPropertyChanged();
		}
	}

	public bool IsSearching
	{
		get => _isSearching;
		set
		{
			if (_isSearching == value)
			{
				return;
			}
			_isSearching = value;
			OnPropertyChanged();
		}
	}

	public bool IsRefreshing
	{
		get => _isRefreshing;
		set
		{
			if (_isRefreshing == value)
			{
				return;
			}
			_isRefreshing = value;
			OnPropertyChanged();
		}
	}

	public bool GiftMode
	{
		get => _giftMode;
		set
		{
			if (_giftMode == value)
			{
				return;
			}
			_giftMode = value;
			OnPropertyChanged();
		}
	}

	/// <summary>
	/// Null means nothing is shown; a forced clear or an empty search result resets it to null.
	/// </summary>
	public ObservableCollection<ContactCellViewModel>? Items
	{
		get => _items;
		set
		{
			if (Equals(_items, value))
			{
				return;
			}
			_items = value;
			OnPropertyChanged();
		}
	}

	#endregion

	#region OVERRIDE Methods

	public override async Task InitAsync()
	{
		_platform.SetStatusBarStyle(_deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Blue100, true);

		_profile = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
		// Set before contacts are fetched, because GetContactsAsync and every status request take
		// it.
		_countryCode = _profile?.PhoneNumber?.ToCountryCode();

		await GetContactsAsync();
		// The first page needs _contactsList filled, so the fetch comes first; this load clears
		// Items and shows the loading overlay.
		await LoadContactsAsync(true, true, false);
	}
	
	public override void OnDissappearing()
	{
		base.OnDissappearing();

		_cts?.Dispose();
		_cts = null;
	}

	public override async Task BackAsync()
	{
		if (GiftMode)
		{
			// Gift mode restores the black status bar before leaving.
			_platform.SetStatusBarStyle(AppConstants.Black, false);
		}

		await base.BackAsync();
	}

	#endregion

	#region COMMAND Methods
	[RelayCommand]
	public async Task RefreshAsync()
	{
		IsRefreshing = true;
		// IsRefreshing is set first so that the SearchAsync started by clearing Search returns at
		// once, and only the load below runs.
		Search = string.Empty;

		await GetContactsAsync();
		// Re-reads the device contacts, then reloads from page 0 without the overlay because the
		// refresh indicator is already showing.
		await LoadContactsAsync(true, false, false);

		IsRefreshing = false;
	}

	[RelayCommand]
	private async Task LoadMoreAsync()
	{
		// IsLoading is only true during a plain load-more, so this blocks overlapping scroll
		// triggers.
		if (IsLoading)
		{
			return;
		}

		// The first page must come from init, refresh or search; load-more only appends.
		if (_canLoadMore && Items?.Any() is true)
		{
			await LoadContactsAsync(false, false, false);
		}
	}

	[RelayCommand]
	private async Task SearchAsync()
	{
		if (IsRefreshing)
		{
			return;
		}
		// Empty text clears and reloads with the overlay; non-empty text runs in searching mode,
		// which keeps current items until results replace them.
		await LoadContactsAsync(true, string.IsNullOrEmpty(Search), !string.IsNullOrEmpty(Search));
	}

	private void OnSearchChanged(string? oldValue, string? newValue)
	{
		if (string.IsNullOrEmpty(newValue))
		{
			// Not awaited; ConfigureAwait on its own only wraps the task.
			SearchAsync().ConfigureAwait(false);
		}
	}

	[RelayCommand]
	private async Task InviteAsync(ContactCellViewModel cell)
	{
		await GetFromApiAsync(async () =>
		{
			// An empty result means the user cancelled the phone picker.
			var phone = await ChoosePhoneAsync(cell.Contact.PhoneNumbers);
			if (string.IsNullOrEmpty(phone))
			{
				return;
			}

			var validate = await _sms.ValidatePhoneNumberAsync(phone);
			if (validate.HasError)
			{
				_dialog.ShowToast(Strings.This_number_appears_to_be_a_landline_or_unsupported_phone_type_, Utilities.Enums.ToastType.Error, Utilities.Enums.ToastLength.Long);
				return;
			}

			var email = await ChooseEmailAsync(cell.Contact.Emails);
			if (!string.IsNullOrEmpty(email) && !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
			{
				email = string.Empty;
			}

			// Contacts without a matched user send no profile id.
			var response = await _connections.InviteContactAsync(new InviteContactRequest(cell.DisplayName, phone, email, cell.Contact.BirthDate, cell.User?.UserProfileId));
			if (response?.IsSuccess is not true)
			{
				_dialog.ShowToast(Strings.Sorry__something_went_wrong_while_sending_the_invitation__Please_try_again_, Utilities.Enums.ToastType.Error, Utilities.Enums.ToastLength.Long);
				return;
			}

			// The profile is assumed to have been cached during InitAsync.
			await RGPopup.Maui.Services.PopupNavigation.Instance.PushAsync(new Pages.Connections.ConfirmationInvitePopup(new ConnectionRequest(response.RelationshipProfileId, response.RelationshipId, _profile!.UserId, cell.DisplayName, cell.Contact.BirthDate), cell.HasUser), true);
		});
	}

	[RelayCommand]
	private async Task ConfirmAsync(ContactCellViewModel cell)
	{
		// Only cells matched to an existing user carry a relationship to confirm.
		if (cell?.User is null)
		{
			return;
    	}

		await GetFromApiAsync(async () =>
		{
			await _connections.ConfirmConnectionAsync(cell.User.RelationshipId, true);
			// Re-queries this one contact so the cell shows its new status.
			var contactsStatus = await _connections.GetContactsStatusAsync([new(cell.Contact, _countryCode)]);
			cell.UpdateContact(contactsStatus?.FirstOrDefault());

			// Tells the dashboard to reload the next time it checks this cache key.
			await _cache.InsertObjectAsync("ReloadDashboard", true);
		});
	}

	[RelayCommand]
	private async Task GiftAsync(ContactCellViewModel cell)
	{
		await GetFromApiAsync(async () =>
		{
			var phone = await ChoosePhoneAsync(cell.Contact.PhoneNumbers);
			if (!string.IsNullOrEmpty(phone))
			{
				var validate = await _sms.ValidatePhoneNumberAsync(phone);
				if (validate.HasError)
				{
					_dialog.ShowToast(Strings.This_number_appears_to_be_a_landline_or_unsupported_phone_type_, Utilities.Enums.ToastType.Error, Utilities.Enums.ToastLength.Long);
					return;
				}

				var email = await ChooseEmailAsync(cell.Contact.Emails);
				if (!string.IsNullOrEmpty(email) && !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
				{
					email = string.Empty;
				}
				
				// A contact still in Invite status gets the invite popup with these details
				// instead of a purchase.
				if (cell.StatusType == Utilities.Enums.ConnectionStatus.Invite)
				{
					await RGPopup.Maui.Services.PopupNavigation.Instance.PushAsync(new Pages.Connections.InviteConnectionPopup(cell.DisplayName, phone, email, cell.Contact.BirthDate, cell.User?.UserProfileId), true);
				}
				else
				{
					// A cancelled or failed purchase ends here with no message.
					var purchase = await PurchaseGiftAsync();
					if (purchase is not null && purchase.State == Plugin.InAppBilling.PurchaseState.Purchased)
					{
						var response = await _sms.SendGiftSubscriptionAsync(new GiftSubscriptionRequest(phone, email, purchase.TransactionIdentifier!, cell.Contact.DisplayName));
						if (!response.IsSuccess)
						{
							_dialog.ShowToast(response.Message!, Utilities.Enums.ToastType.Error, Utilities.Enums.ToastLength.Long);
							return;
						}

						// The name is escaped because it is placed in the route's query string.
						await _navigation.GoToAsync($"{nameof(ConfirmationGiftViewModel)}?{nameof(ConfirmationGiftViewModel.Name)}={Uri.EscapeDataString(cell.DisplayName)}");
					}
				}
			}
		});
	}
    
    #endregion

    #region PRIVATE/INTERNAL Methods

	private Task LoadContactsAsync(bool forceClear, bool showLoading, bool isSearching)
	{
		return GetFromApiAsync(async () => 
		{
			IsSearching = isSearching;
			// Only a load with all three flags false counts as loading more, e.g. LoadMoreAsync's
			// call.
			IsLoading = !forceClear && !showLoading && !isSearching;

			try
			{
				if (forceClear)
				{
					// While searching, old items stay visible until new results arrive.
					if (!isSearching)
					{
						Items = null;
					}
					_currentPage = 0;
					_canLoadMore = true;
				}

				if (_cts?.IsCancellationRequested == false)
				{
					_cts?.Cancel();
				}

				_cts = new CancellationTokenSource();

				// Case-insensitive prefix match on family, given or display name, so "an" matches
				// "Anna" and "Andersen".
				var filteredContacts = string.IsNullOrEmpty(Search)
					? _contactsList
					: _contactsList?.Where(x => x.FamilyName.StartsWith(Search, StringComparison.OrdinalIgnoreCase) 
											 || x.GivenName.StartsWith(Search, StringComparison.OrdinalIgnoreCase) 
											 || x.DisplayName.StartsWith(Search, StringComparison.OrdinalIgnoreCase));

				// Sorting happens before Skip and Take so each page continues where the previous
				// one ended.
				var contacts = filteredContacts?.OrderBy(x => x.FamilyName)
											.ThenBy(x => x.GivenName)
											.Skip(_pageSize * _currentPage)
											.Take(_pageSize);

				// An empty page means the end of the list; a search with nothing found also clears
				// the view.
				if (contacts?.Any() is not true)
				{
					if (isSearching)
					{
						Items = null;
					}
					_canLoadMore = false;
					return;
				}

				var response = await _connections.GetContactsStatusAsync(contacts.Select(x => new ContactRequest(x, _countryCode)).ToList(), _cts.Token);
				if (response?.Any() is not true)
				{
					if (isSearching)
					{
						Items = null;
					}
					_canLoadMore = false;
					return;
				}

				// Each contact is paired with the status whose ContactId equals its Id, or with
				// null if none matches.
				var cells = contacts.Select(s => new ContactCellViewModel(s, response?.FirstOrDefault(x => x.ContactId == s.Id)));

				if (cells?.Any() is true)
				{
					if (isSearching)
					{
						Items = null;
					}

					if (Items is null)
					{
						Items = cells.ToObservableCollection();
					}
					else
					{
						// Load-more appends to the existing collection so the list keeps its
						// items.
						cells.ToList().ForEach(Items.Add);
					}

					// The page index advances only after a page has been shown.
					_currentPage++;
				}
			}
			catch (TaskCanceledException)
			{
				// A newer request replaced this one
			}
			finally
			{
				// Runs after a cancellation too, so the flags never stay set.
				IsLoading = false;
				IsSearching = false;
			}

		}, showLoading);
	}

	private async Task<InAppBillingPurchase?> PurchaseGiftAsync()
	{
		InAppBillingPurchase? purchase = null;
		try
		{
			if (!await _inAppBilling.ConnectAsync(true))
			{
				// A failed store connection returns null, which callers treat as no purchase.
				return null;
			}

			if (_inAppBilling.CanMakePayments)
			{
				var subscriptionId = _isValentineGift ? "valentine_gift_subscription_2024" : "eldetec_all_access_yearly_gift";
                purchase = await _inAppBilling.PurchaseAsync(subscriptionId, ItemType.Subscription);

                if (purchase is not null && purchase.State == Plugin.InAppBilling.PurchaseState.Purchased)
                {
                    // Only a purchase in Purchased state is finalized.
                    await _inAppBilling.FinalizePurchaseAsync(purchase.TransactionIdentifier);
                }
            }
		}
		catch (Exception exception)
		{
			// Errors are logged and whatever purchase was obtained, possibly null, is returned.
			_logging.Log(exception);
		}
		finally
		{
			// Disconnects on every path, including the early return.
			await _inAppBilling.DisconnectAsync();
		}

		return purchase;
	}

	private async Task<string?> ChoosePhoneAsync(IEnumerable<ContactPhone>? phones)
	{
		// Defaults to the first number, so a contact with a single number skips the picker.
		var phone = phones?.FirstOrDefault()?.PhoneNumber;

		if (phones?.Count() > 1)
		{
			// Each title is the label followed by the formatted number; the chosen title is mapped
			// back to its number, and the first entry wins if titles repeat.
			var options = phones.Select(x => new { Title = $"{x.Label}{x.PhoneNumber.FormatPhoneNumber(_countryCode)}", x.PhoneNumber });
			var option = await _alert.ShowActionSheetAsync(null, Strings.Cancel, null, [.. options.Select(x => x.Title)]);
			if (option == Strings.Cancel)
			{
				return string.Empty;
			}
			phone = options?.FirstOrDefault(x => x.Title == option)?.PhoneNumber;
		}

		var phoneUtil = PhoneNumbers.PhoneNumberUtil.GetInstance();
		// With no default region, Parse needs an international form of the number or it throws.
		var result = phoneUtil.Parse(phone.UnformatPhoneNumber(_countryCode), null);

		// For example, country code 1 and national number 5551234567 give "+15551234567".
		return $"+{result.CountryCode}{result.NationalNumber}";
	}

	private async Task<string> ChooseEmailAsync(IEnumerable<ContactEmail>? emails)
	{
		var email = emails?.FirstOrDefault()?.Email;

		if (emails?.Count() > 1)
		{
			var options = emails.Select(x => new { Title = $"{x.Label}{x.Email}", x.Email });
			var option = await _alert.ShowActionSheetAsync(null, Strings.Cancel, null, [.. options.Select(x => x.Title)]);
			if (option == Strings.Cancel)
			{
				return string.Empty;
			}
			email = options?.FirstOrDefault(x => x.Title == option)?.Email;
		}

		// Lowercased; no email gives an empty string.
		return email?.ToLowerInvariant() ?? string.Empty;
	}

	private async Task GetContactsAsync()
	{
		try
		{
			// A failure is only logged, and the previous list is kept.
			_contactsList = await _contacts.GetContactsAsync(_countryCode);
		}
		catch (Exception exception)
		{
			_logging.Log(exception);
		}
	}
    #endregion

}
