/*
 * Drives a headless app through the natal chart tab, a planet's detail page with its about,
 * relationships and aspects tabs, and the transits tab. Each test starts its own AppHarness
 * against the shared BackendFixture, signs a user up with birth data and reaches a dashboard tab
 * through DashboardTabAsync, which first either buys All Access or closes the paywall.
 * MyChartAsync, OpenPlanetAsync, TransitsOnAsync and the tap helpers build on that step in turn.
 * Expected signs, houses and transit titles are computed in the test process by Backend.Astro from
 * the same birth data, so the app's screens are checked against an independent calculation. User
 * input is simulated by setting control properties, executing commands or invoking tap-gesture
 * commands found in the visual tree, and UntilAsync waits for each asynchronous load before
 * assertions read view-model state.
 */
using Eldetec.Pages.Dashboard;
using Eldetec.Pages.Dashboard.Cells;
using Eldetec.Pages.MyChart;
using Eldetec.Pages.MyChart.Cells;
using Eldetec.Pages.Popup;
using Eldetec.Utilities.Enums;
using Eldetec.ViewModels.Dashboard;
using Eldetec.ViewModels.Dashboard.Cells;
using Eldetec.ViewModels.MyChart;
using Eldetec.ViewModels.MyChart.Cells;
using Eldetec.ViewModels.Popup;
using Eldetec.ViewModels.Subscriptions;
using Eldetec.ViewModels.Transits;
using Sharpnado.Tabs;
using SkiaSharp.Views.Maui.Controls;

namespace Eldetec.Tests;

/// <summary>Jobs D1–D3 (my chart, planet reading, aspects) and E1–E2 (transits).</summary>
[Collection("App")]
public class ChartAndTransitsTests(BackendFixture backend)
{
    [Fact]
    public async Task D1_MyChart_ShowsBigThreePlanetsAndDrawsTheWheel()
    {
        // The harness is disposed by await using when the test ends, including when an assertion
        // throws, so one test's app never outlives it.
        await using var app = await AppHarness.StartAsync(backend);
        // The birth time given here is the same one Natal() uses, so the signs and houses computed
        // below describe the same chart the backend returns.
        await app.SignUpWithBirthDataAsync("14:30:00");
        var view = await MyChartAsync(app);
        var chart = view.ViewModel;

        // PrimalItems and PlanetItems are filled asynchronously; reading them before Initialized
        // would compare against empty or stale lists.
        await app.UntilAsync(() => chart.Initialized, "my chart loaded");
        var natal = Natal();
        Assert.Equal("Ada", chart.ProfileName);
        // PrimalItems must hold exactly the Sun, Moon and Ascendant in that order, each paired
        // with its computed sign name, because Assert.Equal compares the sequences element by
        // element.
        Assert.Equal(new[] { ("Sun", natal.SignName("Sun")), ("Moon", natal.SignName("Moon")), ("Ascendant", natal.SignName("Ascendant")) },
            chart.PrimalItems.Select(c => (c.Planet.ToString(), c.Zodiac.ToString())));
        // Ten planet cells are expected.
        Assert.Equal(10, chart.PlanetItems.Count);
        // Single fails if Venus appears twice or not at all, so this checks both the cell's
        // presence and its sign and house against the computed chart.
        Assert.Equal((natal.SignName("Venus"), natal.HouseOf("Venus")), chart.PlanetItems.Where(c => c.Planet == Planet.Venus).Select(c => (c.Zodiac.ToString(), c.HouseId)).Single());

        // Find takes the first SKCanvasView in the view's visual tree; the canvas is captured
        // before expanding so its drawn image can be polled later.
        var canvas = await app.Ui(() => Find<SKCanvasView>(view));
        // Running ExpandedCommand is what makes the wheel canvas visible, which the next line
        // checks.
        await app.Ui(() => chart.ExpandedCommand.Execute(null));
        Assert.True(await app.Ui(() => canvas.IsVisible));
        // The planets' dots and names are drawn in their own colour once the wheel chart arrives.
        await app.UntilAsync(() => AppHarness.PlanetDots(canvas.LastImage) > 0, "the planets drawn on the wheel");
    }

    /// <summary>
    /// A free user may read the about tab, but the relationships and aspects tabs lead to the
    /// paywall instead of loading.
    /// </summary>
    [Fact]
    public async Task D2_PlanetReading_AboutForAll_RelationshipsAndAspectsOnlyAfterPurchase()
    {
        // Both this test and the next rely on SignUpWithBirthDataAsync's default birth time; the
        // Natal() chart assumes it matches.
        await using var app = await AppHarness.StartAsync(backend);
        await app.SignUpWithBirthDataAsync();
        var chart = (await MyChartAsync(app)).ViewModel;
        var natal = Natal();
        var venus = natal.SignName("Venus");

        // OpenPlanetAsync taps Venus's cell and returns the pushed page together with its view
        // model, which PickTabAsync needs for the tab bar.
        var (page, detail) = await OpenPlanetAsync(app, chart, Planet.Venus);
        // The header is awaited rather than asserted because the about tab's content arrives after
        // the page is shown.
        await app.UntilAsync(() => detail.AboutTabViewModel.FreeHeader == $"Venus in {venus}", "the about tab filled");
        Assert.Equal($"Venus in {venus}", detail.Title);
        Assert.Contains(detail.AboutTabViewModel.FreeItems, c => c.Description.Contains("gives your love and values"));
        // Without a purchase only one premium item is present; after a purchase the next test
        // expects two.
        Assert.Single(detail.AboutTabViewModel.PremiumItems);

        // Tab 1 is relationships and tab 2 is aspects; both are gated for a free user.
        foreach (var tab in new[] { 1, 2 })
        {
            // Each gated tab picked pushes a paywall, and the detail page's SelectedIndex stays on
            // 0, so the user never lands on the locked tab.
            await PickTabAsync(app, page, tab);
            await app.WaitForViewModelAsync<SubscriptionPaywallViewModel>();
            Assert.Equal(0, await app.Ui(() => detail.SelectedIndex));
            // The paywall's own BackCommand is used to leave, after which the detail page must be
            // on screen again for the next round of the loop.
            await app.TapAsync(((SubscriptionPaywallViewModel)(await app.PageOnScreenAsync()).BindingContext).BackCommand);
            await app.WaitForPageAsync<MyChartDetailPage>();
        }
        // Items stays null, which shows the relationships content was never fetched while the tab
        // stayed locked.
        Assert.Null(detail.RelationshipsTabViewModel.Items);
    }

    [Fact]
    public async Task D2_AfterPurchase_RelationshipsTabShowsThePlanetInLove()
    {
        await using var app = await AppHarness.StartAsync(backend);
        await app.SignUpWithBirthDataAsync();
        // buy: true purchases All Access on the paywall before the chart tab is opened, so every
        // tab below is unlocked.
        var chart = (await MyChartAsync(app, buy: true)).ViewModel;
        var moon = Natal().SignName("Moon");

        var (page, detail) = await OpenPlanetAsync(app, chart, Planet.Moon);
        // Two premium items appear only after the purchase; waiting for them also makes sure the
        // about tab has loaded before switching tabs.
        await app.UntilAsync(() => detail.AboutTabViewModel.PremiumItems?.Count == 2, "all house cards");
        await PickTabAsync(app, page, 1);
        await app.UntilAsync(() => detail.RelationshipsTabViewModel.Items != null, "the relationships tab filled");
        // With the purchase the tab bar keeps the picked index instead of bouncing back to 0 as it
        // does for a free user.
        Assert.Equal(1, await app.Ui(() => detail.SelectedIndex));
        Assert.Equal($"Moon in {moon} in relationships", detail.RelationshipsTabViewModel.Header);
        Assert.Equal(2, detail.RelationshipsTabViewModel.Items.Count);
        // No paywall was pushed over the detail page.
        Assert.IsType<MyChartDetailPage>(await app.PageOnScreenAsync());
    }

    [Fact]
    public async Task D2_WithoutBirthTime_APlanetOpensTheBirthTimePopupFirst()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // A null birth time makes the chart mark its time as unknown; the returned email is kept
        // to look the user up in the store later.
        var email = await app.SignUpWithBirthDataAsync(birthTime: null);
        var chart = (await MyChartAsync(app)).ViewModel;
        await app.UntilAsync(() => chart.Initialized, "my chart loaded");
        // IsBirthTimeNull is read only after Initialized so it reflects the loaded profile.
        Assert.True(chart.IsBirthTimeNull);

        // The Moon's sign and house need the birth time; the birth-time popup comes instead of the reading.
        var moon = await app.Ui(() => chart.PrimalItems.Single(c => c.Planet == Planet.Moon));
        // Tapping the Moon while the time is unknown opens exactly one BirthTimePopupPage instead
        // of pushing the detail page.
        await app.TapAsync(chart.PlanetCommand, moon);
        var popup = Assert.IsType<BirthTimePopupPage>(Assert.Single(app.Popups));
        var time = (BirthTimePopupViewModel)popup.BindingContext;
        // The popup takes the time as an hours-and-minutes string; the store then holds it with
        // seconds appended, as the assertion below shows.
        await app.TapAsync(time.TimeChangedCommand, "09:15");
        await app.TapAsync(time.SubmitCommand);
        // Submitting closes the popup and saves the time to the backend user found by email.
        Assert.Empty(app.Popups);
        Assert.Equal("09:15:00", app.Store.ByEmail(email).BirthTime);

        // The chart reloads after the time is saved; both conditions are needed so the wait does
        // not pass on the old, still-initialized chart.
        await app.UntilAsync(() => chart.Initialized && !chart.IsBirthTimeNull, "my chart reloaded with the birth time");
        var (_, detail) = await OpenPlanetAsync(app, chart, Planet.Moon);
        // With a birth time now stored, the same tap opens the reading directly and no popup
        // appears.
        Assert.Empty(app.Popups);
        await app.UntilAsync(() => detail.AboutTabViewModel.FreeHeader?.StartsWith("Moon in ") == true, "the Moon's reading");
    }

    /// <summary>
    /// Only one aspect cell may be open at a time, and the aspect helper appears once when an
    /// aspect is read from both planets' pages.
    /// </summary>
    [Fact]
    public async Task D3_Aspects_OneOpenAtATime_HelperOnceWhenTheMirroredAspectIsRead()
    {
        await using var app = await AppHarness.StartAsync(backend);
        await app.SignUpWithBirthDataAsync();
        // Aspects are a paid tab, so the user buys All Access first.
        var chart = (await MyChartAsync(app, buy: true)).ViewModel;
        var (page, detail) = await OpenPlanetAsync(app, chart, Planet.Sun);
        await PickTabAsync(app, page, 2);
        var aspects = detail.AspectsTabViewModel;
        // The conjunction list being non-empty signals the aspects tab has loaded for the Sun.
        await app.UntilAsync(() => aspects.Conjunctions?.Count > 0, "the aspects loaded");
        // Each aspect title is the page's planet, the aspect name and the other point, grouped
        // into conjunctions, trines and sextiles, squares and oppositions.
        Assert.Equal(new[] { "Sun conjunct Mercury" }, aspects.Conjunctions.Select(c => c.Title));
        Assert.Equal(new[] { "Sun trine Ascendant", "Sun trine Saturn" }, aspects.TrinesAndSextiles.Select(c => c.Title));

        // Opening the trine and then the conjunction must leave only the conjunction open, so
        // opening a cell closes the one open before.
        await TapAspectAsync(app, page, "Sun trine Ascendant");
        await TapAspectAsync(app, page, "Sun conjunct Mercury");
        Assert.Equal(new[] { "Sun conjunct Mercury" }, OpenAspects(aspects));
        // header: false taps the open cell's body rather than its header; that tap also collapses
        // it, leaving no aspect open.
        await TapAspectAsync(app, page, "Sun conjunct Mercury", header: false);
        Assert.Empty(OpenAspects(aspects));

        // Reading an aspect, then its mirror on the other planet's page, brings the helper once.
        await TapAspectAsync(app, page, "Sun conjunct Mercury");
        await ScrollAsync(app, page);
        await app.TapAsync(detail.BackCommand);
        (page, detail) = await OpenPlanetAsync(app, chart, Planet.Mercury);
        await PickTabAsync(app, page, 2);
        await app.UntilAsync(() => detail.AspectsTabViewModel.Conjunctions?.Count > 0, "Mercury's aspects loaded");
        await TapAspectAsync(app, page, "Sun conjunct Mercury");
        await ScrollAsync(app, page);
        // Reading the mirrored aspect and scrolling brings the helper page.
        var helper = await app.WaitForViewModelAsync<AspectHelperViewModel>();
        await app.TapAsync(helper.BackCommand);
        await app.WaitForPageAsync<MyChartDetailPage>();
        // A further scroll after the helper is closed must not bring it back.
        await ScrollAsync(app, page);
        // Waiting for the scroll command to finish ensures any second helper would already have
        // been pushed before the count below.
        await app.UntilAsync(() => !detail.AspectsTabViewModel.ScrolledCommand.IsRunning, "the scroll handled");
        // app.Screens must contain exactly one AspectHelperPage over the whole flow.
        Assert.Single(app.Screens.OfType<AspectHelperPage>());
    }

    [Fact]
    public async Task E1_Transits_TodayAndAPickedDate_ShortAndLongTerm_Refresh()
    {
        // Today is captured before the app starts so the transits date, taken later, lies between
        // midnight today and the current time.
        var today = DateTime.Today;
        await using var app = await AppHarness.StartAsync(backend);
        var email = await app.SignUpWithBirthDataAsync();
        // Tab 2 of the dashboard is the transits tab; the TransitsTabView is looked up inside the
        // page returned for it.
        var view = await app.Ui(async () => Find<TransitsTabView>(await DashboardTabAsync(app, 2)));
        var transits = view.ViewModel;
        await app.UntilAsync(() => transits.Initialized, "today's transits");
        Assert.InRange(transits.Date, today, DateTime.Now);
        // Expected recomputes the hits for the 1990 birth year used at sign-up; both sides are
        // sorted title arrays, so only the set of titles matters.
        Assert.Equal(Expected(1990, transits.Date, shortTerm: true), Shown(transits.ShortPlanetTransits));
        Assert.Equal(Expected(1990, transits.Date, shortTerm: false), Shown(transits.LongPlanetTransits));

        var picked = Picked;
        // Picking the date goes through the DatePicker, as a user would, and waits until the view
        // model reports that date loaded.
        await TransitsOnAsync(app, view, picked);
        Assert.Equal(Expected(1990, picked, shortTerm: true), Shown(transits.ShortPlanetTransits));
        // The tab view's own TabHostView switches from short-term to long-term transits.
        await app.Ui(() => ((Grid)view.Content).Children.OfType<TabHostView>().Single().SelectedIndex = 1);
        // The view model's SelectedIndex follows the tab bar.
        Assert.Equal(1, transits.SelectedIndex);
        // Checked separately so the next comparison cannot pass on two empty arrays.
        Assert.NotEmpty(Shown(transits.LongPlanetTransits));
        Assert.Equal(Expected(1990, picked, shortTerm: false), Shown(transits.LongPlanetTransits));

        // A pull to refresh asks the backend again (here after the birth year was corrected).
        await SetBirthDateAsync(app, email, new DateTime(1985, 5, 17));
        // Setting IsRefreshing on the RefreshView is how the pull gesture starts the reload.
        await app.Ui(() => Find<RefreshView>(view).IsRefreshing = true);
        await app.UntilAsync(() => !transits.IsRefreshing && transits.Initialized, "the refresh");
        // The long-term list now matches the chart for 1985 on the same picked date, proving the
        // refresh fetched from the backend again.
        Assert.Equal(Expected(1985, picked, shortTerm: false), Shown(transits.LongPlanetTransits));
    }

    [Fact]
    public async Task E1_ServerError_ShowsItsMessageAndKeepsTheTransits_ALaterRefreshLoads()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var email = await app.SignUpWithBirthDataAsync();
        var dashboard = await DashboardTabAsync(app, 2);
        // The transits are loaded for the picked date and that list object is kept to check it
        // survives a failed refresh.
        var transits = await TransitsOnAsync(app, dashboard, Picked);
        var shown = transits.ShortPlanetTransits;

        // With no birth date on the user, the backend answers the next transits request with an
        // error.
        await SetBirthDateAsync(app, email, null);
        // LastShown is cleared so a toast from an earlier step cannot satisfy the wait below.
        CommunityToolkit.Maui.Alerts.Snackbar.LastShown = null;
        await app.Ui(() => Find<RefreshView>(Find<TransitsTabView>(dashboard)).IsRefreshing = true);
        // The snackbar text is the backend's error message.
        await app.UntilAsync(() => CommunityToolkit.Maui.Alerts.Snackbar.LastShown?.Text == "Add your birth data first.", "the server's message");
        Assert.False(transits.IsRefreshing);
        // Assert.Same checks the very same list object is still bound, so the failed refresh did
        // not clear or replace the shown transits.
        Assert.Same(shown, transits.ShortPlanetTransits);
        // Initialized goes false after the failed load, even though the old list stays on screen.
        Assert.False(transits.Initialized);

        // Restoring the original birth date lets the next pull load again, and Initialized turning
        // true is the sign it succeeded.
        await SetBirthDateAsync(app, email, new DateTime(1990, 5, 17));
        await app.Ui(() => Find<RefreshView>(Find<TransitsTabView>(dashboard)).IsRefreshing = true);
        await app.UntilAsync(() => transits.Initialized, "the next refresh");
        Assert.Equal(Expected(1990, Picked, shortTerm: true), Shown(transits.ShortPlanetTransits));
    }

    [Fact]
    public async Task E2_FreeUser_TransitDetailTooltipAndQualityHelperGoToThePaywall()
    {
        await using var app = await AppHarness.StartAsync(backend);
        await app.SignUpWithBirthDataAsync();
        var dashboard = await DashboardTabAsync(app, 2);
        var transits = await TransitsOnAsync(app, dashboard, Picked);
        // The first transit of the first natal planet in the short-term list is the cell tapped.
        var cell = transits.ShortPlanetTransits.First().Transits.First();

        // For a free user a tap on a transit cell goes to the paywall and the cell does not stay
        // expanded.
        await TapTransitAsync(app, dashboard, cell);
        await app.WaitForViewModelAsync<SubscriptionPaywallViewModel>();
        Assert.False(cell.IsPlanetExpanded);
        // Both the detail tooltip command and the quality helper command must also lead to the
        // paywall for a free user.
        foreach (var command in new[] { transits.TransitDetailCommand, transits.TransitQualityCommand })
        {
            // The collapse of the gated cell runs the expander's command once more: two paywalls to close.
            while ((await app.PageOnScreenAsync()).BindingContext is SubscriptionPaywallViewModel paywall)
                await app.TapAsync(paywall.BackCommand);
            // Each command is executed with the transit cell as its parameter, as the cell's
            // bindings would pass it.
            await app.TapAsync(command, cell);
            await app.WaitForViewModelAsync<SubscriptionPaywallViewModel>();
        }
    }

    [Fact]
    public async Task E2_AfterPurchase_TransitOpensOneAtATime_TooltipShowsTheHint_QualityHelperOpens()
    {
        await using var app = await AppHarness.StartAsync(backend);
        await app.SignUpWithBirthDataAsync();
        var dashboard = await DashboardTabAsync(app, 2, buy: true);
        var transits = await TransitsOnAsync(app, dashboard, Picked);
        // IsPremium confirms the purchase reached the transits view model before the gated
        // commands are tried.
        Assert.True(transits.IsPremium);
        // On the picked date the natal Saturn group has at least two short-term transits; the
        // first two are used.
        var natal = transits.ShortPlanetTransits.Single(p => p.Title == "Your natal Saturn");
        var (first, second) = (natal.Transits[0], natal.Transits[1]);

        // Tapping one transit and then another leaves only the second expanded.
        await TapTransitAsync(app, dashboard, first);
        Assert.True(first.IsPlanetExpanded);
        await TapTransitAsync(app, dashboard, second);
        Assert.Equal((false, true), (first.IsPlanetExpanded, second.IsPlanetExpanded));

        // After the purchase the detail command opens a TransitPlanetViewModel instead of the
        // paywall.
        await app.TapAsync(transits.TransitDetailCommand, second);
        var tooltip = await app.WaitForViewModelAsync<TransitPlanetViewModel>();
        // The tooltip's title, header and description are taken straight from the transit's hint
        // fields.
        Assert.Equal((second.Transit.HintTitle, second.Transit.HintHeader, second.Transit.HintText), (tooltip.Title, tooltip.Header, tooltip.Description));
        // The hint header names the transiting planet.
        Assert.StartsWith($"Working with {second.TransitPlanet}", tooltip.Header);
        await app.TapAsync(tooltip.BackCommand);
        // Going back from the tooltip returns to the dashboard before the quality helper is opened
        // from the same cell.
        await app.WaitForPageAsync<DashboardPage>();
        await app.TapAsync(transits.TransitQualityCommand, second);
        await app.WaitForViewModelAsync<TransitQualityViewModel>();
    }

    /// <summary>A day on which natal Saturn has three short-term transits.</summary>
    static readonly DateTime Picked = new(2031, 3, 14);

    /// <summary>The user picks the date in the transits tab's date picker.</summary>
    static async Task<TransitsTabViewModel> TransitsOnAsync(AppHarness app, Element page, DateTime date)
    {
        // The first TransitsTabView found under the given element is used.
        var view = await app.Ui(() => Find<TransitsTabView>(page));
        // Waiting for the first load before changing the date means the Initialized check below
        // belongs to the picked date and not to today's request.
        await app.UntilAsync(() => view.ViewModel.Initialized, "today's transits");
        // Setting DatePicker.Date is how a user's pick reaches the view model.
        await app.Ui(() => Find<DatePicker>(view).Date = date);
        // Both conditions are needed: Date alone changes before the picked date's transits arrive.
        await app.UntilAsync(() => view.ViewModel.Initialized && view.ViewModel.Date == date, "the picked date's transits");
        return view.ViewModel;
    }

    /// <summary>The chart the backend stand-in computes from the birth data of the sign-up step.</summary>
    static Backend.Astro.Natal Natal(int birthYear = 1990) => Backend.Astro.NatalOf(new DateTime(birthYear, 5, 17), "14:30:00");

    /// <summary>The transit titles the backend stand-in gives for that chart on a date.</summary>
    static string[] Expected(int birthYear, DateTime date, bool shortTerm) =>
        Natal(birthYear).Hits(date.ToUniversalTime())
            .Where(h => h.ShortTerm == shortTerm).Select(h => $"{h.Transiting} {h.Aspect.ToLowerInvariant()} natal {h.NatalPoint}").Order().ToArray();

    /// <summary>
    /// Every natal planet's transits are flattened into one sorted list of titles, so the
    /// comparison with Expected ignores grouping and order.
    /// </summary>
    static string[] Shown(List<PlanetTransitCellViewModel> natalPlanets) =>
        natalPlanets.SelectMany(p => p.Transits).Select(t => t.PlanetTitle).Order().ToArray();

    /// <summary>
    /// The four groups are joined in order and only expanded cells are kept; an empty result means
    /// no aspect is open.
    /// </summary>
    static string[] OpenAspects(AspectsTabViewModel aspects) =>
        aspects.Conjunctions.Concat(aspects.TrinesAndSextiles).Concat(aspects.Squares).Concat(aspects.Oppositions)
            .Where(c => c.IsExpanded).Select(c => c.Title).ToArray();

    /// <summary>A tap on the header of a cell's expander (opens or closes it) or on its open body.</summary>
    static Task TapCellAsync<TCell>(AppHarness app, Page page, Func<object, bool> isCell, bool header = true) where TCell : View => app.Ui(() =>
    {
        // Single throws unless exactly one cell of type TCell has a binding context matching
        // isCell.
        var cell = ((IVisualTreeElement)page).GetVisualTreeDescendants().OfType<TCell>().Single(c => isCell(c.BindingContext));
        // The first Expander inside the cell holds the header and the body.
        var expander = Find<CommunityToolkit.Maui.Views.Expander>(cell);
        // The walk starts at the header or the body and climbs through parents until a view with a
        // TapGestureRecognizer is found, so the nearest tap handler above the touched part is the
        // one run.
        for (var target = (Element)(header ? expander.Header : expander.Content); target != null; target = target.Parent)
            if (target is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
            {
                // Only the first tap recognizer on that view is run, with its own bound parameter.
                tap.Command.Execute(tap.CommandParameter);
                return;
            }
        // Reached only when no element from the start point up to the root has a tap gesture.
        Assert.Fail("No tap gesture on the cell's " + (header ? "header" : "body"));
    });

    /// <summary>
    /// Aspect cells are matched by title, so the same helper works on any planet's page as long as
    /// the title is unique there.
    /// </summary>
    static Task TapAspectAsync(AppHarness app, Page page, string aspect, bool header = true) =>
        TapCellAsync<ExpandableCell>(app, page, c => ((ExpandableCellViewModel)c).Title == aspect, header);

    /// <summary>
    /// The binding context is compared by reference to the given transit view model.
    /// </summary>
    static Task TapTransitAsync(AppHarness app, Page page, TransitCellViewModel transit) =>
        TapCellAsync<TransitCell>(app, page, c => c == transit);

    /// <summary>
    /// WithStoreAsync edits the backend's user record directly; a null date is used to make the
    /// backend refuse the next transits request.
    /// </summary>
    static Task SetBirthDateAsync(AppHarness app, string email, DateTime? date) =>
        app.WithStoreAsync(s => s.ByEmail(email).BirthDate = date);

    /// <summary>The user scrolls the aspects tab further down.</summary>
    static Task ScrollAsync(AppHarness app, Page page) => app.Ui(() =>
    {
        // The ScrollView is looked up inside the first AspectsTabView on the page.
        var scroll = Find<ScrollView>(Find<AspectsTabView>(page));
        // The vertical offset grows by 120 from the current position each call; the horizontal
        // offset is set to 0.
        scroll.SetScrolledPosition(0, scroll.ScrollY + 120);
    });

    /// <summary>
    /// The signed-up user on the paywall pushed over the dashboard buys All Access or closes it;
    /// then the dashboard's tab is tapped.
    /// </summary>
    static async Task<DashboardPage> DashboardTabAsync(AppHarness app, int index, bool buy = false)
    {
        // Either branch leaves the dashboard on screen; buying also makes the user premium for the
        // rest of the test.
        if (buy)
            await app.BuyAllAccessAsync();
        else
            await app.ClosePaywallAsync();
        // The cast fails if anything other than the dashboard is on screen after the paywall step.
        var dashboard = (DashboardPage)await app.PageOnScreenAsync();
        // Index 0 is the chart tab and index 2 the transits tab in these tests.
        await PickTabAsync(app, dashboard, index);
        return dashboard;
    }

    static async Task<MyProfileTabView> MyChartAsync(AppHarness app, bool buy = false)
    {
        // The chart tab is tab 0 of the dashboard.
        var dashboard = await DashboardTabAsync(app, 0, buy);
        return await app.Ui(() => Find<MyProfileTabView>(dashboard));
    }

    static async Task<(MyChartDetailPage, MyChartDetailViewModel)> OpenPlanetAsync(AppHarness app, MyProfileTabViewModel chart, Planet planet)
    {
        await app.UntilAsync(() => chart.Initialized, "my chart loaded");
        // PrimalItems and PlanetItems are searched together as IPlanetCell, so the Sun and Moon
        // are found as well as the other planets; Single fails if the planet is in neither list or
        // in both.
        var cell = await app.Ui(() => chart.PrimalItems.Concat<IPlanetCell>(chart.PlanetItems).Single(c => c.Planet == planet));
        await app.TapAsync(chart.PlanetCommand, cell);
        var page = await app.WaitForPageAsync<MyChartDetailPage>();
        // The page's binding context is the detail view model that the tests read.
        return (page, (MyChartDetailViewModel)page.BindingContext);
    }

    /// <summary>A tap on a tab of the page's own tab bar.</summary>
    static Task PickTabAsync(AppHarness app, Page page, int index) =>
        app.Ui(() => ((Grid)((ContentPage)page).Content).Children.OfType<TabHostView>().Single().SelectedIndex = index);

    /// <summary>
    /// Returns the first descendant of type T in the order GetVisualTreeDescendants yields them;
    /// First throws if there is none.
    /// </summary>
    static T Find<T>(Element root) where T : Element =>
        ((IVisualTreeElement)root).GetVisualTreeDescendants().OfType<T>().First();
}
