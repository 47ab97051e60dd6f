/*
 * Shows a searchable country list in a popup and passes the chosen country to the rest of the app
 * through a weak-reference messenger. The constructor builds one in-memory list, with the default
 * countries first and the full list after them. InitAsync publishes that list as the list items.
 * Each change to the search text filters the stored list by name or phone code and replaces the
 * list items. Selecting an item sends it and closes the popup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Utilities.Helpers;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Popup;

public partial class CountryViewModel : BaseListViewModel<Models.Data.Country>
{
    readonly WeakReferenceMessenger _messenger;
    /// <summary>
    /// This is the master list that every search filters. It is never replaced after construction,
    /// so clearing the search shows every entry again.
    /// </summary>
    List<Models.Data.Country> _countries;
    string countrySearch;

    public string CountrySearch
    {
        get => countrySearch;
        set
        {
            if (string.Equals(countrySearch, value, System.StringComparison.Ordinal))
            {
                return;
            }

            var oldValue = CountrySearch;
            countrySearch = value;
            var newValue = CountrySearch;
            // Filtering runs before the property notification, so ListItems already holds the new
            // results when the view sees the new search text.
            OnCountrySearchChanged(oldValue, newValue);
            OnPropertyChanged(nameof(CountrySearch));
        }
    }

    public CountryViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification, WeakReferenceMessenger messenger) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _messenger = messenger;
        _countries = CountryHelper.GetDefaultCountries();
        _countries.AddRange(CountryHelper.GetCountries());
    }

    public override Task InitAsync()
    {
        ListItems = _countries.ToObservableCollection();

        return base.InitAsync();
    }

    protected override Task OnItemSelected(object item)
    {
        if (item is Models.Data.Country country)
        {
            // Any recipient registered for the Country message type receives it. An item that is
            // not a country sends nothing, but the popup still closes.
            _messenger.Send(country);
        }

        return CloseAsync();
    }

    [RelayCommand]
    private Task CloseAsync()
    {
        return PopupNavigation.Instance.PopAsync();
    }

    private void OnCountrySearchChanged(string oldValue, string newValue)
    {
        try
        {
            // Matches a substring of either field, ignoring case: "ger" matches any name
            // containing it, and "44" matches any phone code containing it. A null or empty search
            // brings back the whole list.
            var filteredCountries = !string.IsNullOrEmpty(newValue)
                ? _countries?.Where(x =>
                x.Name.Contains(newValue, System.StringComparison.OrdinalIgnoreCase)
                || x.PhoneCode.Contains(newValue, System.StringComparison.OrdinalIgnoreCase))
                : _countries;

            ListItems = filteredCountries?.ToObservableCollection() ?? [];
        }
        catch (System.Exception e)
        {
            // An error while filtering is logged and leaves ListItems as it was before the change.
            _logging.Log(e);
        }
    }
}
