/*
 * View model for a popup that searches places through Google Places autocomplete and returns the
 * chosen prediction to the rest of the app. Each text change runs a search and then either
 * replaces the listed predictions or sets an error message for the view. Selecting a prediction
 * sends it over the weak reference messenger and then closes the popup. When the popup is for the
 * birth place, InitAsync first fills the search text from the cached user profile.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Core.Extensions;
using Eldetec.Models.Data;
using Eldetec.Models.Response;
using Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Google;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Popup;

public partial class PlaceSearchViewModel : BaseListViewModel<GooglePlaceAutoCompletePredictionResponse>
{
    #region privata

    private readonly WeakReferenceMessenger _messenger;
    private readonly IGooglePlacesService _googlePlaces;
    private string _errorMessage;
    /// <summary>
    /// Defaults to true, so InitAsync prefills the birth place unless a caller sets this to false
    /// before init.
    /// </summary>
    private bool _setBirthPlace = true;
    private string _birthPlaceText;

    #endregion

    #region Properties

    public string ErrorMessage
    {
        get => _errorMessage;
        set
        {
            // Ordinal comparison skips the change notification when the text is identical,
            // including null to null.
            if (string.Equals(_errorMessage, value, StringComparison.Ordinal))
                return;

            _errorMessage = value;
            OnPropertyChanged(nameof(ErrorMessage));
        }
    }

    public bool SetBirthPlace
    {
        get => _setBirthPlace;
        set
        {
            if (_setBirthPlace == value)
                return;

            _setBirthPlace = value;
            OnPropertyChanged(nameof(SetBirthPlace));
        }
    }

    public string BirthPlaceText
    {
        get => _birthPlaceText;
        set
        {
            if (string.Equals(_birthPlaceText, value, StringComparison.Ordinal))
                return;

            _birthPlaceText = value;
            OnPropertyChanged(nameof(BirthPlaceText));
        }
    }

    #endregion

    #region Constructors

    public PlaceSearchViewModel(ICacheService cache,
                                IDialogService dialog,
                                ILoadingService loading,
                                ILoggingService logging,
                                IPlatformService platform,
                                INavigationService navigation,
                                ILocalNotificationService localNotification,
                                WeakReferenceMessenger messenger,
                                IGooglePlacesService googlePlaces)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _messenger = messenger;
        _googlePlaces = googlePlaces;
    }

    #endregion

    #region Overrides

    public override async Task InitAsync()
    {
        // Prefills only when the text is still empty, so a value already set by the caller is
        // kept; a missing cached profile leaves it null.
        if (SetBirthPlace && string.IsNullOrEmpty(BirthPlaceText))
        {
            var user = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
            BirthPlaceText = user?.BirthPlace;
        }
    }

    protected override async Task OnItemSelected(object item)
    {
        if (item is GooglePlaceAutoCompletePredictionResponse prediction)
        {
            // Recipients registered for the prediction type receive it, and the popup closes only
            // after the send returns.
            _messenger.Send(prediction);
            await Close();
        }
    }

    #endregion

    #region Commando

    [RelayCommand]
    private async Task TextChanged(TextChangedEventArgs args)
    {
        try
        {
            // Blank input clears the results without calling the service.
            if (string.IsNullOrWhiteSpace(args.NewTextValue))
            {
                ListItems.Clear();
                return;
            }

            var result = await _googlePlaces.SearchCityAsync(args.NewTextValue);
            // The checks run in order: a null result, then the zero-results status, then a service
            // error. Each one sets a message and leaves the current list unchanged.
            if (result == null)
            {
                ErrorMessage = Strings.DefaultErrorMessage;
                return;
            }

            if (result.Status == "ZERO_RESULTS")
            {
                ErrorMessage = Strings.InvalidLocationMessage;
                return;
            }

            if (!string.IsNullOrWhiteSpace(result.ErrorMessage))
            {
                ErrorMessage = result.ErrorMessage;
                return;
            }

            // On success the error is cleared and the list is replaced by a new collection, which
            // is null if the result has no predictions.
            ErrorMessage = null;
            ListItems = result?.AutoCompletePlaces?.ToObservableCollection();
        }
        catch (Exception e)
        {
            // Exceptions are logged and swallowed, so the list and message keep their earlier
            // values.
            _logging.Log(e, null);
        }
    }

    [RelayCommand]
    private Task Close()
    {
        // Pops the topmost popup with animation.
        return PopupNavigation.Instance.PopAsync(true);
    }

    #endregion
}
