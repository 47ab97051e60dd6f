/*
 * Shows one transit reminder passed in as JSON. On a first-level visit it also loads the other
 * reminders that share the same natal and transiting planets. Selecting one of those opens a new
 * instance of this same view model with IsTransitRelated set to true. That flag stops both the
 * loading of related items and any further navigation, so the chain goes only one level deep.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Response;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Transit;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Dashboard.Cells;
using Newtonsoft.Json;

namespace Eldetec.ViewModels.Transits;

[QueryProperty(TransitReminderKey, TransitReminderKey)]
[QueryProperty(TransitRelatedKey, TransitRelatedKey)]
public partial class TransitReminderViewModel(
    ICacheService cache,
    IDialogService dialog,
    ILoadingService loading,
    ILoggingService logging,
    IPlatformService platform,
    INavigationService navigation,
    ILocalNotificationService localNotification,
    ITransitService transit) : BaseViewModel(cache, dialog, loading, logging, platform, navigation, localNotification)
{
    private readonly ITransitService _transit = transit;

    /// <summary>
    /// Keys equal the property names, so the QueryProperty attributes bind the query parameters to
    /// these setters.
    /// </summary>
    public const string TransitReminderKey = nameof(TransitReminderParam);
    public const string TransitRelatedKey = nameof(IsTransitRelated);

    public string TransitReminderParam
    {
        // Unlike the other parameter setters shown here, there is no empty check, so the value is
        // handed straight to the deserializer.
        set => this.TransitReminder = JsonConvert.DeserializeObject<TransitReminderCellViewModel>(value);
    }

    private bool _isTransitRelated;

    public bool IsTransitRelated
    {
        get => this._isTransitRelated;
        set
        {
            if (this._isTransitRelated == value)
            {
                return;
            }

            this._isTransitRelated = value;

            // Raises a change for the command property as well as the flag, so bindings on
            // TransitRelatedCommand are re-read when the flag changes.
            this.OnPropertyChanged(nameof(this.TransitRelatedCommand));
            this.OnPropertyChanged(nameof(this.IsTransitRelated));
        }
    }

    private TransitReminderCellViewModel _transitReminder;

    public TransitReminderCellViewModel TransitReminder
    {
        get => this._transitReminder;
        set
        {
            if (Equals(this._transitReminder, value))
            {
                return;
            }

            this._transitReminder = value;

            this.OnPropertyChanged(nameof(this.TransitReminder));
        }
    }

    /// <summary>
    /// Starts empty so bindings never see null. InitAsync replaces the whole collection, and the
    /// view learns of this through this setter's notification.
    /// </summary>
    private ObservableCollection<TransitReminderCellViewModel> _relatedTransits = [];

    public ObservableCollection<TransitReminderCellViewModel> RelatedTransits
    {
        get => this._relatedTransits;
        set
        {
            if (Equals(this._relatedTransits, value))
            {
                return;
            }

            this._relatedTransits = value;

            this.OnPropertyChanged(nameof(this.RelatedTransits));
        }
    }

    public override async Task InitAsync()
    {
        // On a related screen nothing is loaded and RelatedTransits stays empty.
        if (this.IsTransitRelated)
        {
            return;
        }

        await this.GetFromApiAsync(async () =>
        {
            // Reads TransitReminder, which must already have been set from the query before
            // InitAsync runs.
            var result = await this._transit.GetRelatedTransitsReminders(this.TransitReminder.NatalPlanet, this.TransitReminder.TransitingPlanet);
            // Removes any entry with the same Title as the shown reminder. For example, if the
            // results have titles A, B and C and the current one is B, then A and C remain.
            result = result.Where(x => x.Title != this.TransitReminder.Title).ToList();

            this.RelatedTransits = result.Select(s => new TransitReminderCellViewModel(s)).ToObservableCollection();
        });
    }

    [RelayCommand]
    private Task TransitRelatedAsync(TransitReminderCellViewModel transitRelated)
    {
        // Taps on a related screen do nothing, which keeps navigation to one level.
        if (this.IsTransitRelated)
        {
            return Task.CompletedTask;
        }

        // Title, Subtitle and Description are URL-encoded because the JSON goes into the query
        // string; the planets, image and display time are copied unchanged.
        var model = JsonConvert.SerializeObject(new TransitReminderCellViewModel
        {
            Title = WebUtility.UrlEncode(transitRelated.Title),
            Subtitle = WebUtility.UrlEncode(transitRelated.Subtitle),
            Description = WebUtility.UrlEncode(transitRelated.Description),
            NatalPlanet = transitRelated.NatalPlanet,
            TransitingPlanet = transitRelated.TransitingPlanet,
            PlanetImage = transitRelated.PlanetImage,
            DisplayTime = transitRelated.DisplayTime
        });

        // Produces a route such as
        // TransitReminderViewModel?TransitReminderParam={json}&IsTransitRelated=True, with the
        // bool written as "True" by interpolation.
        return this._navigation.GoToAsync($"{nameof(TransitReminderViewModel)}?{TransitReminderKey}={model}&{TransitRelatedKey}={true}");
    }
}
