/*
 * Reuses the inherited add-chart form to edit a saved chart (connection) or delete it. InitAsync
 * copies the pronoun, birth place and birth time into the form before the base initialisation
 * runs. DeleteAsync asks for confirmation, deletes through the connections service, then leaves
 * through BackAsync. When _isAdded is set, BackAsync drops the cached data of this chart. After a
 * delete opened from the chart's detail page, it pops three levels instead of one.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Eldetec.Models.Data;
using Eldetec.Models.Response;
using Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Connection;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;

namespace Eldetec.ViewModels.Connections;

public partial class EditChartViewModel : AddChartViewModel
{
    #region Read only Fields

    private readonly IConnectionsService _connections;
    /// <summary>
    /// Set only by DeleteAsync and read by BackAsync, to choose the deeper navigation.
    /// </summary>
    private bool _isDeleted;

    #endregion

    #region Properties

    private bool isEditable;
    public bool IsEditable
    {
        get => isEditable;
        set
        {
            if (isEditable == value) return;
            isEditable = value;
            OnPropertyChanged(nameof(IsEditable));
        }
    }

    #endregion

    #region Constructor

    public EditChartViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification, IBrowser browser, IDeviceInfo deviceInfo, IConnectionsService connections, WeakReferenceMessenger messenger) : base(cache, dialog, loading, logging, platform, navigation, localNotification, browser, deviceInfo, connections, messenger)
    {
        _connections = connections;
    }

    #endregion

    #region Override Methods

    public override Task InitAsync()
    {
        // A connected user's birth data is their own; only charts entered here can be changed.
        IsEditable = _connection?.StatusType != ConnectionStatus.Connected;
        // The form opens on the chart as it stands; the base fills in the name and birth date.
        Pronoun = Pronouns?.FirstOrDefault(x => Equals(x.Value, _connection?.Pronoun));
        // A stored place with no text gives null. Otherwise the saved text and place id are
        // wrapped as a prediction, so the place picker shows the current place without a new
        // search.
        BirthPlace = string.IsNullOrEmpty(_connection?.BirthPlace) ? null : new(_connection.BirthPlace, new GooglePlaceAutoCompletePredictionResponse { Description = _connection.BirthPlace, PlaceId = _connection.PlaceId });
        // A stored "14:30" gives 14:30; null, empty or unparsable text gives null, and the form
        // then shows the birth time as unknown.
        BirthTime = TimeSpan.TryParse(_connection?.BirthTime, out var birthTime) ? birthTime : null;
        IsBirthTimeNull = BirthTime is null;
        return base.InitAsync();
    }

    public override async Task BackAsync()
    {
        // DeleteAsync sets _isAdded too, so a delete clears these entries just as a save does.
        if (_isAdded)
        {
            // The chart's own pages read these entries: after a save or a delete they fetch again.
            await _cache.InvalidateAsync<ConnectionResponse>(CacheKeys.GetConnectionAsync(_connection?.Id));
            await _cache.InvalidateAsync<ConnectionChartContent>(CacheKeys.GetConnectionChartContentAsync(_connection?.Id));
            await _cache.InvalidateAsync<WheelChartContent>(CacheKeys.GetConnectionWheelChartContentAsync(_connection?.Id));
            // This drops every cached comparison, including those of other charts.
            await _cache.InvalidateAllAsync<ConnectionChartComparisonContent>();
        }

        // A deleted chart's page under its planet page is gone as well.
        if (_isDeleted && Screen == nameof(ChartDetailViewModel))
        {
            _platform.SetStatusBarStyle(AppConstants.Black, false);
            // Three levels up are popped without animation, after the status bar is set to black
            // for the page that is revealed.
            await _navigation.GoToAsync("../../..", false);
            return;
        }

        await base.BackAsync();
    }

    #endregion

    #region Commands

    [RelayCommand]
    private async Task DeleteAsync()
    {
        // Only the Delete button goes on; choosing Cancel or dismissing the sheet returns without
        // a call.
        if (await _dialog.ShowActionSheetAsync(Name, Strings.Cancel, Strings.Delete_Chart) != Strings.Delete_Chart) return;
        await GetFromApiAsync(async () =>
        {
            await _connections.DeleteConnectionAsync(_connection.Id);
            // A flag is stored under the key ReloadDashboard, for whichever page reads that key.
            await _cache.InsertObjectAsync("ReloadDashboard", true);
            _dialog.ShowToast(string.Format(Strings._0__has_been_deleted_, _connection.FirstName), ToastType.Success, ToastLength.Long);
            // Both flags must be set before BackAsync: the first clears the cache, the second
            // picks the three-level pop.
            _isAdded = _isDeleted = true;
            await BackAsync();
        }, true, null, true, true);
    }

    #endregion
}
