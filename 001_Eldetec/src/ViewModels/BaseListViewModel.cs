/*
 * Base for list screens: it holds the shown items, the selected item and the refreshing flag as
 * bindable properties. Each setter raises a change notice only when the value really changes.
 * Setting a non-null selection calls OnItemSelected, and RefreshAsync backs a generated refresh
 * command; both do nothing until a subclass overrides them.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;

namespace Eldetec.ViewModels;

public abstract partial class BaseListViewModel<T> : BaseViewModel
{
    #region - Fields -

    private ObservableCollection<T> _listItems = [];
    private object _selectedItem;
    private bool _isRefreshing;

    #endregion

    #region - Properties -

    public ObservableCollection<T> ListItems
    {
        get => _listItems;
        set
        {
            // ObservableCollection does not override Equals, so this is a reference check: a new
            // collection holding the same items still replaces the old one and notifies.
            if (Equals(_listItems, value))
                return;

            _listItems = value;
            OnPropertyChanged();
        }
    }

    public object SelectedItem
    {
        get => _selectedItem;
        set
        {
            if (Equals(_selectedItem, value))
                return;

            _selectedItem = value;
            OnPropertyChanged();

            // Because of the equality check above, picking the same item again calls
            // OnItemSelected only if the selection was set to null in between.
            if (value != null)
                OnItemSelected(value);
        }
    }

    public bool IsRefreshing
    {
        get => _isRefreshing;
        set
        {
            if (_isRefreshing == value)
                return;

            _isRefreshing = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region - Constructor -

    protected BaseListViewModel(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
    }

    #endregion

    #region - Virtual Methods -

    protected virtual Task OnItemSelected(object item) => Task.CompletedTask;

    /// <summary>
    /// The toolkit generates a RefreshCommand property from this method, dropping the Async suffix.
    /// </summary>
    [RelayCommand]
    protected virtual Task RefreshAsync() => Task.CompletedTask;

    #endregion
}
