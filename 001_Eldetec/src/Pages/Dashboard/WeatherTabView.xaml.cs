/*
 * Code-behind for a dashboard tab that shares screenshots of two cards and scrolls to, or opens,
 * an item on request from its view model. The constructor gives OnScrollToView to the view model
 * as its ScrollToView callback. The view model then drives navigation with a dictionary: the
 * "Panel" key picks the section, and Title plus planet or sign keys pick one row inside it. Each
 * share handler hides that card's share view while capturing and shows it again afterwards, so the
 * image excludes it.
 */
using Eldetec.Models.Response;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Dashboard;
using Eldetec.ViewModels.Dashboard.Cells;

namespace Eldetec.Pages.Dashboard;

public partial class WeatherTabView : ContentView
{
    #region Constructor

    public WeatherTabView()
    {
        InitializeComponent();
        // ViewModel reads BindingContext, so this must run before the next line. If the context is
        // not a WeatherTabViewModel, ViewModel is null and the assignment there throws.
        this.SetBindingContext<WeatherTabViewModel>();
        this.ViewModel.ScrollToView = this.OnScrollToView;
    }

    #endregion

    #region Private

    /// <summary>
    /// The "as" cast yields null for any other context type, which is why the handlers below call
    /// through "?.".
    /// </summary>
    public WeatherTabViewModel ViewModel => this.BindingContext as WeatherTabViewModel;

    private async void OnCollectiveMoodTapped(object sender, TappedEventArgs e)
    {
        // The share view is hidden before the capture so it does not appear in the screenshot. It
        // is made visible again once Share has been called.
        this.CollectiveMoodShareView.IsVisible = false;
        var screenshot = await this.CollectiveMoodView.CaptureAsync();
        var stream = await screenshot.OpenReadAsync();
        // The share is titled with the upper-cased app name, subtitled with the card's name, and
        // carries the captured image stream.
        this.ViewModel?.Share(Strings.Eldetec.ToUpper(), Strings.COLLECTIVE_MOOD, stream);
        this.CollectiveMoodShareView.IsVisible = true;
    }

    /// <summary>
    /// Same hide, capture, share and restore sequence as the collective mood handler, applied to
    /// the self-care card.
    /// </summary>
    private async void OnSelfCareTapped(object sender, TappedEventArgs e)
    {
        this.SelfCareShareView.IsVisible = false;
        var screenshot = await this.SelfCareView.CaptureAsync();
        var stream = await screenshot.OpenReadAsync();
        this.ViewModel?.Share(Strings.Eldetec.ToUpper(), Strings.SELF_CARE_CHECK_IN, stream);
        this.SelfCareShareView.IsVisible = true;
    }

    async void OnScrollToView(Dictionary<string, string> parameter)
    {
        // A null dictionary, a missing "Panel" key or an empty value ends the call with no scroll.
        var panel = parameter?.GetValueOrDefault("Panel");
        if (string.IsNullOrEmpty(panel))
            return;

        if (panel == "MoonInSign")
        {
            var title = parameter.GetValueOrDefault("Title");
            var transitSign = parameter.GetValueOrDefault("TransitSign");
            var transitPlanet = parameter.GetValueOrDefault("TransitPlanet");

            // A row matches only when Title, sign and planet all equal the dictionary values. A
            // missing key gives null, which matches only a null property. With no match, the
            // scroll goes to the whole collective mood card.
            var view = this.CollectiveMoodList.Cast<VisualElement>().FirstOrDefault(x => x.BindingContext is CurrentMoodModel model
                                                                                      && model.Title == title
                                                                                      && model.TransitingSign == transitSign
                                                                                      && model.TransitingPlanet == transitPlanet
                                                                               ) ?? this.CollectiveMoodView;

            await this.scrollView.ScrollToAsync(view, ScrollToPosition.Start, true);
        }
        else if (panel == "MoonConjunction")
        {
            var title = parameter.GetValueOrDefault("Title");
            var natalPlanet = parameter.GetValueOrDefault("NatalPlanet");
            var transitPlanet = parameter.GetValueOrDefault("TransitPlanet");

            var view = this.SelfCareList.Cast<VisualElement>().FirstOrDefault(x => x.BindingContext is SelfCareCheckinModel model
                                                                                && model.Title == title
                                                                                && model.NatalPlanet == natalPlanet
                                                                                && model.TransitPlanet == transitPlanet) ?? this.SelfCareView;

            await this.scrollView.ScrollToAsync(view, ScrollToPosition.Start, true);
        }
        else if (panel == "MoonInHouse")
        {
            // No keys are compared here; the first self-care row of any content is the target,
            // else the card.
            var view = this.SelfCareList.Cast<VisualElement>().FirstOrDefault(x => x.BindingContext is SelfCareCheckinModel) ?? this.SelfCareView;
            await this.scrollView.ScrollToAsync(view, ScrollToPosition.Start, true);
        }
        else if (panel == "TransitReminders")
        {
            var title = parameter.GetValueOrDefault("Title");
            var natalPlanet = parameter.GetValueOrDefault("NatalPlanet");
            var transitPlanet = parameter.GetValueOrDefault("TransitPlanet");

            // This panel opens a reminder rather than scrolling. A matching row's cell view model
            // is passed to TransitRemindersCommand. With no match, the fallback's BindingContext
            // is used only if it is itself a TransitReminderCellViewModel; otherwise reminder is
            // null and nothing runs.
            var reminder = (this.TransitRemindersList.Cast<VisualElement>().FirstOrDefault(x => x.BindingContext is TransitReminderCellViewModel cellModel
                                                                                             && cellModel.Title == title
                                                                                             && cellModel.NatalPlanet == natalPlanet
                                                                                             && cellModel.TransitingPlanet == transitPlanet
                                                                                     ) ?? this.TransitRemindersView).BindingContext as TransitReminderCellViewModel;
            if (reminder is not null) await this.ViewModel?.TransitRemindersCommand?.ExecuteAsync(reminder);
        }
        else if (panel == "CurrentSky")
        {
            var title = parameter.GetValueOrDefault("Title");
            var transitPlanet = parameter.GetValueOrDefault("TransitPlanet");
            var transitSign = parameter.GetValueOrDefault("TransitSign");

            // Unlike the other panels, an unmatched current-sky request falls back to the list
            // itself rather than to an enclosing card.
            var view = this.CurrentSkyList.Cast<VisualElement>().FirstOrDefault(x => x.BindingContext is CurrentSkyModel model
                                                                                && model.Title == title
                                                                                && model.TransitPlanet == transitPlanet
                                                                                && model.TransitingSign == transitSign
                                                                         ) ?? this.CurrentSkyList;

            await this.scrollView.ScrollToAsync(view, ScrollToPosition.Start, true);
        }
        else if (panel == "MoonPhase")
        {
            // Moon phase ignores every other key and scrolls to the list's start. Unrecognised
            // panel names fall through with no action.
            await this.scrollView.ScrollToAsync(this.MoonPhaseList, ScrollToPosition.Start, true);
        }
    }

    #endregion
}
