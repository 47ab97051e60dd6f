using Acr.UserDialogs;
using Backend;
using CommunityToolkit.Maui.Alerts;
using Eldetec.Pages.Connections;
using Eldetec.Pages.Dashboard;
using Eldetec.Utilities.Enums;
using Eldetec.ViewModels.Connections;
using Eldetec.ViewModels.Dashboard;
using Eldetec.ViewModels.Dashboard.Cells;
using Eldetec.ViewModels.Subscriptions;
using HeadlessHost;
using Microsoft.Maui.ApplicationModel.Communication;
using SkiaSharp.Views.Maui.Controls;

namespace Eldetec.Tests;

/// <summary>Jobs F1–F12: connections, their charts, phone verification, contacts and invites.</summary>
[Collection("App")]
public class ConnectionsTests(BackendFixture backend)
{
    [Fact]
    public async Task F1_ConnectionsList_RequestsFirst_FreeUserSeesFriendsAndTwoCharts_Refresh()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // A free user without a phone; the returned User is the live store record, so changes the
        // backend makes to it are visible here.
        var me = await SignUpAsync(app);
        await app.WithStoreAsync(s =>
        {
            // One friend owned by the user, one pending request sent to the user by another, and
            // three hand-made charts.
            var bob = AddUser(s, "Bob");
            var cara = AddUser(s, "Cara");
            s.Connections.Add(new Conn { OwnerId = me.UserId, RelatedUserId = bob.UserId, Status = "Connected" });
            s.Connections.Add(new Conn { OwnerId = cara.UserId, RelatedUserId = me.UserId, Status = "Pending" });
            foreach (var name in new[] { "Dora", "Emil", "Fay" })
                s.Connections.Add(Chart(me, name));
        });

        var tab = await OpenConnectionsAsync(app);

        // Requests come first, then friends, then charts; the free user sees only the first two of
        // the three charts.
        Assert.Equal(new[] { "Cara", "Bob", "Dora", "Emil" }, await app.Ui(() => tab.Connections.Select(Name).ToArray()));
        // The request is shown with its own cell type, which carries the confirm and reject
        // actions.
        Assert.IsType<ConnectionRequestCellViewModel>(await app.Ui(() => tab.Connections[0]));

        // Removing the first chart on the server lets the third one move into the two shown.
        await app.WithStoreAsync(s => s.Connections.Remove(s.Connections.Single(c => c.FirstName == "Dora")));
        await app.TapAsync(tab.RefreshCommand);
        // After the refresh the list shows the remaining two charts, so RefreshCommand fetched
        // from the backend again.
        Assert.Equal(new[] { "Cara", "Bob", "Emil", "Fay" }, await app.Ui(() => tab.Connections.Select(Name).ToArray()));
        // The refresh indicator is off once the command completes.
        Assert.False(await app.Ui(() => tab.IsRefreshing));
    }

    [Fact]
    public async Task F2_AcceptAndDeclineRequestsInTheList_BackendUpdatedAndListReloaded()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app);
        // The rows are kept so the status the backend writes into them can be checked directly.
        Conn fromCara = null, fromDan = null;
        await app.WithStoreAsync(s =>
        {
            s.Connections.Add(fromCara = new Conn { OwnerId = AddUser(s, "Cara").UserId, RelatedUserId = me.UserId, Status = "Pending" });
            s.Connections.Add(fromDan = new Conn { OwnerId = AddUser(s, "Dan").UserId, RelatedUserId = me.UserId, Status = "Pending" });
        });
        var tab = await OpenConnectionsAsync(app);
        // The cells are captured once; the list is reloaded after each action, but these objects
        // still carry the connections passed to the commands.
        var cells = await app.Ui(() => tab.Connections.Cast<ConnectionRequestCellViewModel>().ToList());

        // Confirming marks the row Connected on the backend and reloads the list.
        await app.TapAsync(tab.ConfirmCommand, cells.Single(c => c.DisplayName == "Cara"));
        Assert.Equal("Connected", fromCara.Status);
        // The remaining request still comes first and the accepted one now follows as a friend.
        Assert.Equal(new[] { "Dan", "Cara" }, await app.Ui(() => tab.Connections.Select(Name).ToArray()));
        // The accepted connection is now shown with the friend cell type.
        Assert.IsType<ConnectionCellViewModel>(await app.Ui(() => tab.Connections[1]));

        // Rejecting marks the row Declined and the request drops out of the list.
        await app.TapAsync(tab.RejectCommand, cells.Single(c => c.DisplayName == "Dan"));
        Assert.Equal("Declined", fromDan.Status);
        Assert.Equal(new[] { "Cara" }, await app.Ui(() => tab.Connections.Select(Name).ToArray()));
    }

    [Fact]
    public async Task F2_F5_ServerRefusals_WithdrawnRequestAndChartOverTheLimit_ShownAsToasts()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // A phone number on the user sends the Add button to the add-connection screen instead of
        // the add-phone step.
        var me = await SignUpAsync(app, phone: NewMobile());
        Conn request = null;
        // One incoming request and one hand-made chart, so the free user starts one chart below
        // the limit.
        await app.WithStoreAsync(s => s.Connections.AddRange([request = new Conn { OwnerId = AddUser(s, "Cara").UserId, RelatedUserId = me.UserId, Status = "Pending" }, Chart(me, "Jo")]));
        var tab = await OpenConnectionsAsync(app);
        var cell = await app.Ui(() => tab.Connections.OfType<ConnectionRequestCellViewModel>().Single());

        // The request is removed on the server after the list loaded, so the confirm refers to a
        // row that no longer exists.
        await app.WithStoreAsync(s => s.Connections.Remove(request));
        // LastShown is cleared so ToastAsync waits for the toast caused by the next step.
        Snackbar.LastShown = null;
        await app.TapAsync(tab.ConfirmCommand, cell);
        // The server's refusal reaches the user as a toast beginning with its status text.
        Assert.StartsWith("Not Found", await ToastAsync(app));

        await app.TapAsync(tab.AddChartCommand);
        await app.TapAsync((await app.WaitForViewModelAsync<AddConnectionViewModel>()).AddManualChartCommand);
        var add = await app.WaitForViewModelAsync<AddChartViewModel>();
        // A second chart is added on the server while the form is open, so the save below hits the
        // free limit of two charts.
        await app.WithStoreAsync(s => s.Connections.Add(Chart(me, "Kim")));
        // The tuple assignment fills the form; an unknown birth time is allowed in place of a
        // time.
        await app.Ui(() => (add.Name, add.Pronoun, add.BirthDate, add.IsBirthTimeNull) = ("Lou", add.Pronouns[1], new DateTime(1999, 9, 9), true));
        await ChoosePlaceAsync(app, add, "Chicago");
        await app.TapAsync(add.SaveCommand);
        // The backend's refusal is shown as a toast and the form stays open with its data.
        Assert.Equal("You can keep up to 2 charts.", await ToastAsync(app));
        Assert.IsType<AddChartPage>(await app.PageOnScreenAsync());
        // Still only the two charts; nothing was saved.
        Assert.Equal(2, app.Store.Connections.Count(c => c.OwnerId == me.UserId));
    }

    [Fact]
    public async Task F3_F4_AddConnectionWithoutPhone_AddsAndVerifiesPhoneFirst_ThenAddConnectionOpens()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // No phone, so Add leads to the add-phone step first.
        var me = await SignUpAsync(app);
        var addPhone = await OpenAddPhoneAsync(app);
        await ChooseCountryAsync(app, addPhone, "United Kingdom");
        var mobile = NewMobile();
        // The number is typed in national format: a leading 0 and the digits after the country
        // code, with a space. With +447400123456, mobile[3..7] is 7400 and mobile[7..] is 123456,
        // giving 07400 123456.
        await app.Ui(() => addPhone.Phone = "0" + mobile[3..7] + " " + mobile[7..]);
        await app.TapAsync(addPhone.AddPhoneCommand);

        var confirm = await app.WaitForViewModelAsync<ConfirmPhoneViewModel>();
        // The confirm screen shows the number in international form, equal to the generated
        // mobile.
        Assert.Equal(mobile, confirm.Phone);
        // The code is pasted with a separator; only its digits are sent.
        var code = app.Store.LastSmsCode(mobile);
        // A code of 1234 is entered as 12-34; no verify command is run, because entering the code
        // starts the check.
        await app.Ui(() => confirm.Code = code[..2] + "-" + code[2..]);
        // A correct code opens the confirmation popup.
        await app.UntilAsync(() => app.Popups.Count == 1, "the confirmation popup");
        // The verified number is now on the user's store record.
        Assert.Equal(mobile, me.PhoneNumber);
        // Closing the popup returns to the dashboard.
        await app.TapAsync(((ConfirmationPhoneViewModel)app.Popups[0].BindingContext).BackCommand);
        await app.WaitForPageAsync<DashboardPage>();

        // With a phone on the user, the same Add button now opens the add-connection page.
        await app.TapAsync((await OpenConnectionsAsync(app)).AddChartCommand);
        await app.WaitForPageAsync<AddConnectionPage>();
    }

    [Fact]
    public async Task F4_AddPhone_RefusesMissingCountry_MissingOrShortNumber_VoipLandlineAndInvalidNumbers()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app);
        var addPhone = await OpenAddPhoneAsync(app);

        // A number without a chosen country is refused with a location error before any phone
        // check.
        await app.Ui(() => addPhone.Phone = "7400123456");
        await app.TapAsync(addPhone.AddPhoneCommand);
        Assert.True(addPhone.HasLocationError);

        await ChooseCountryAsync(app, addPhone, "United Kingdom");
        // Each pair is an input and the exact error text the form shows for it once a country is
        // chosen.
        foreach (var (number, error) in new[]
                 {
                     ("", "Error: Your phone number is required to use Eldetec Connections"), ("123", "Error: Invalid phone number"),
                     ("5612345678", "Error: VOIP numbers cannot be used"), ("2079460018", "Error: Invalid phone number"), ("99999", "Error: Invalid phone number")
                 })
        {
            await app.Ui(() => addPhone.Phone = number);
            await app.TapAsync(addPhone.AddPhoneCommand);
            // The number is the failure message, so a failing case names its input.
            Assert.True(addPhone.HasPhoneError, number);
            Assert.Equal(error, addPhone.PhoneError);
        }
        // No SMS code was issued for the user, so every refusal happened before a code was sent.
        Assert.DoesNotContain(app.Store.SmsCodes, c => c.UserId == me.UserId);
        // The user stays on the add-phone page.
        Assert.IsType<AddPhonePage>(await app.PageOnScreenAsync());
    }

    [Fact]
    public async Task F4_ConfirmPhone_RefusesMissingShortWrongAndExpiredCodes_ResendWorks_TakenNumberRefused()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app);
        // Two fresh numbers: one is given to another user so verifying it must fail at the end,
        // the other is free.
        var (taken, mobile) = (NewMobile(), NewMobile());
        await app.WithStoreAsync(s => AddUser(s, "Gus", taken));
        var addPhone = await OpenAddPhoneAsync(app);
        await ChooseCountryAsync(app, addPhone, "United Kingdom");

        // Dropping the first three characters removes the country code and leaves the national
        // digits.
        await app.Ui(() => addPhone.Phone = taken[3..]);
        await app.TapAsync(addPhone.AddPhoneCommand);
        var confirm = await app.WaitForViewModelAsync<ConfirmPhoneViewModel>();
        // An empty or short code is rejected on the screen with its own message when the verify
        // command runs.
        foreach (var (code, error) in new[] { ("", "Code is required"), ("12", "Invalid code") })
        {
            await app.Ui(() => confirm.Code = code);
            await app.TapAsync(confirm.VerifyCodeCommand);
            Assert.Equal((true, error), (confirm.HasCodeError, confirm.CodeError));
        }
        // The code the backend actually sent for the taken number.
        var sent = app.Store.LastSmsCode(taken);
        // The wrong code is chosen to differ from the sent one; a wrong full-length code gets the
        // same expired message as a truly expired one.
        await EnterCodeAsync(app, confirm, sent == "0000" ? "1111" : "0000");
        Assert.Equal("Code Expired. Re-send code", confirm.CodeError);

        Snackbar.LastShown = null;
        // The right code passes the code check but the number belongs to another user, which comes
        // back as a toast.
        await app.Ui(() => confirm.Code = sent);
        Assert.StartsWith("The entered phone number is already taken", await ToastAsync(app));
        // The user's phone stays unset after the refusal.
        Assert.Null(me.PhoneNumber);

        await app.TapAsync(confirm.BackCommand);
        await app.WaitForViewModelAsync<AddPhoneViewModel>();
        // The free number goes through the same add step.
        await app.Ui(() => addPhone.Phone = mobile[3..]);
        await app.TapAsync(addPhone.AddPhoneCommand);
        confirm = await app.WaitForViewModelAsync<ConfirmPhoneViewModel>();
        // The newest SMS record is replaced by a copy whose expiry is one second in the past, so
        // the correct code is now expired.
        await app.WithStoreAsync(s => s.SmsCodes[^1] = s.SmsCodes[^1] with { Expires = DateTime.UtcNow.AddSeconds(-1) });
        await EnterCodeAsync(app, confirm, app.Store.LastSmsCode(mobile));
        // A correct but expired code gets the expired message.
        Assert.Equal("Code Expired. Re-send code", confirm.CodeError);

        // Resending issues a new code, which LastSmsCode returns below.
        await app.TapAsync(confirm.SendCodeCommand);
        await app.Ui(() => confirm.Code = "");
        await app.Ui(() => confirm.Code = app.Store.LastSmsCode(mobile));
        // The new code verifies: the confirmation popup opens and the number is saved.
        await app.UntilAsync(() => app.Popups.Count == 1, "the confirmation popup");
        Assert.Equal(mobile, me.PhoneNumber);
    }

    [Fact]
    public async Task F5_AddChartByHand_SavedOnBackend_ShownInTheList()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app, phone: NewMobile());
        var tab = await OpenConnectionsAsync(app);
        // The list's cache (kept for an hour) is gone by the time the user adds a chart.
        await app.Services.GetRequiredService<Services.Cache.ICacheService>().InvalidateAsync<Models.Response.ConnectionListResponse>(Utilities.Constants.CacheKeys.GetConnectionsAsync);
        await app.TapAsync(tab.AddChartCommand);
        await app.TapAsync((await app.WaitForViewModelAsync<AddConnectionViewModel>()).AddManualChartCommand);
        var add = await app.WaitForViewModelAsync<AddChartViewModel>();

        // Pronouns[1] is saved as pronoun value 1, and the TimeSpan is saved as a time string with
        // seconds.
        await app.Ui(() => (add.Name, add.Pronoun, add.BirthDate, add.BirthTime) = ("Hana", add.Pronouns[1], new DateTime(1992, 7, 4), new TimeSpan(6, 5, 0)));
        await ChoosePlaceAsync(app, add, "Paris");
        await app.TapAsync(add.SaveCommand);

        // Saving returns to the dashboard.
        await app.WaitForPageAsync<DashboardPage>();
        var saved = app.Store.Connections.Single(c => c.OwnerId == me.UserId);
        // The saved row holds the place's full title and its place id from the place search,
        // alongside the typed fields.
        Assert.Equal(("Hana", 1, new DateTime(1992, 7, 4), "Paris, France", "pl-par-009", "06:05:00"),
            (saved.FirstName, saved.Pronoun, saved.BirthDate.Value, saved.BirthPlace, saved.PlaceId, saved.BirthTime));
        // The list refreshes to show the new chart as the only entry.
        await app.UntilAsync(() => tab.Connections?.Select(Name).SequenceEqual(["Hana"]) == true, "the new chart in the list");
    }

    [Fact]
    public async Task F5_AddChart_ChecksEachField_UnknownTimeSavesWithoutTime()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app, phone: NewMobile());
        var add = await OpenAddChartAsync(app);
        // The five error flags in form order: name, pronoun, birth date, birth place and birth
        // time.
        var errors = () => new[] { add.HasNameError, add.HasPronounError, add.HasBirthDateError, add.HasBirthPlaceError, add.HasBirthTimeError };

        // An empty form flags every field.
        await app.TapAsync(add.SaveCommand);
        Assert.Equal(new[] { true, true, true, true, true }, errors());
        // A name of only spaces still counts as missing.
        await app.Ui(() => add.Name = "  ");
        await app.TapAsync(add.SaveCommand);
        Assert.Equal(new[] { true, true, true, true, true }, errors());
        // Name and pronoun filled clears exactly their two errors.
        await app.Ui(() => (add.Name, add.Pronoun) = ("Ivo", add.Pronouns[0]));
        await app.TapAsync(add.SaveCommand);
        Assert.Equal(new[] { false, false, true, true, true }, errors());
        await app.Ui(() => add.BirthDate = new DateTime(2001, 1, 9));
        await ChoosePlaceAsync(app, add, "Tokyo");
        await app.TapAsync(add.SaveCommand);
        // Only the birth time error is left; the time is required unless it is marked unknown.
        Assert.Equal(new[] { false, false, false, false, true }, errors());
        // No save attempt so far reached the backend.
        Assert.DoesNotContain(app.Store.Connections, c => c.OwnerId == me.UserId);

        // Marking the time unknown satisfies the last check and the chart is saved.
        await app.Ui(() => add.IsBirthTimeNull = true);
        await app.TapAsync(add.SaveCommand);
        await app.WaitForPageAsync<DashboardPage>();
        var saved = app.Store.Connections.Single(c => c.OwnerId == me.UserId);
        // The saved row has no birth time and the place's full title.
        Assert.Equal(("Ivo", "Tokyo, Japan", null), (saved.FirstName, saved.BirthPlace, saved.BirthTime));
    }

    [Fact]
    public async Task F5_PremiumUser_AddsChartsPastTwo_UpToTen_ThenCapToast()
    {
        await using var app = await AppHarness.StartAsync(backend);
        // A premium user with a phone; the free limit of two does not apply.
        var me = await SignUpAsync(app, premium: true, phone: NewMobile());
        // Nine charts are seeded, so the save below makes ten.
        await app.WithStoreAsync(s => s.Connections.AddRange(Enumerable.Range(1, 9).Select(i => Chart(me, $"Chart {i}"))));

        var add = await OpenAddChartAsync(app);
        await app.Ui(() => (add.Name, add.Pronoun, add.BirthDate, add.IsBirthTimeNull) = ("Lea", add.Pronouns[2], new DateTime(1979, 3, 30), true));
        await ChoosePlaceAsync(app, add, "Berlin");
        await app.TapAsync(add.SaveCommand);
        await app.WaitForPageAsync<DashboardPage>();
        // The tenth chart was accepted.
        Assert.Equal(10, app.Store.Connections.Count(c => c.OwnerId == me.UserId));

        var tab = await OpenConnectionsAsync(app);
        // The list shows all ten charts for the premium user.
        await app.UntilAsync(() => tab.Connections?.Count == 10, "the ten charts listed");
        Snackbar.LastShown = null;
        await app.TapAsync(tab.AddChartCommand);
        await app.TapAsync((await app.WaitForViewModelAsync<AddConnectionViewModel>()).AddManualChartCommand);
        // At ten charts the add-by-hand choice stops at once with the limit toast.
        Assert.Equal("Custom chart limit (10) reached", await ToastAsync(app));
        // The user stays on the add-connection page.
        Assert.IsType<AddConnectionPage>(await app.PageOnScreenAsync());
    }

    [Fact]
    public async Task F6_EditChartFromItsPage_ShowsItsData_SavedAndShown_ThenDeleteFromDetailBackToList()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app);
        // The row object is kept to read the backend's changes to it.
        var mia = Chart(me, "Mia");
        await app.WithStoreAsync(s => s.Connections.AddRange([mia, Chart(me, "Ned")]));
        var chart = await OpenChartAsync(app, "Mia");

        await app.TapAsync(chart.EditChartCommand);
        var edit = await app.WaitForViewModelAsync<EditChartViewModel>();
        // The form loads asynchronously; the name is the sign it has loaded.
        await app.UntilAsync(() => edit.Name == "Mia", "the edit form");
        // The form shows the chart's stored date, place title and time, with a known time and
        // editing allowed for a hand-made chart.
        Assert.Equal((new DateTime(1995, 2, 20), "London, UK", new TimeSpan(21, 40, 0), false, true),
            (edit.BirthDate, edit.BirthPlace?.Title, edit.BirthTime, edit.IsBirthTimeNull, edit.IsEditable));
        await app.Ui(() => edit.Name = "Mira");
        await app.TapAsync(edit.SaveCommand);
        await app.WaitForPageAsync<DashboardPage>();
        // Only the name changed; the time and place id are saved unchanged.
        Assert.Equal(("Mira", "21:40:00", "pl-lon-008"), (mia.FirstName, mia.BirthTime, mia.PlaceId));

        // The chart is found in the list under its new name.
        chart = await OpenChartAsync(app, "Mira");
        Assert.Equal("Mira", chart.Title);
        // The planet page offers the same edit command as the chart page.
        var detail = await OpenPlanetAsync(app, chart, Planet.Mercury);
        await app.TapAsync(detail.EditChartCommand);
        edit = await app.WaitForViewModelAsync<EditChartViewModel>();
        // Deleting from the edit form removes the chart and returns to the dashboard.
        await app.TapAsync(edit.DeleteCommand);

        await app.WaitForPageAsync<DashboardPage>();
        Assert.DoesNotContain(mia, app.Store.Connections);
        // The connections tab view model is read from the dashboard now on screen.
        var tab = ((DashboardViewModel)(await app.PageOnScreenAsync()).BindingContext).ConnectionsTabViewModel;
        // The list reloads without the deleted chart.
        await app.UntilAsync(() => tab.Connections?.Select(Name).SequenceEqual(["Ned"]) == true, "the list without the chart");
    }

    [Fact]
    public async Task F6_SaveFromPlanetPage_ChartPageShowsTheEdit_FriendReadOnly_DeleteCanBeCancelled()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app);
        var sol = Chart(me, "Sol");
        // One hand-made chart and one friend owned by the user.
        await app.WithStoreAsync(s => s.Connections.AddRange([sol, new Conn { OwnerId = me.UserId, RelatedUserId = AddUser(s, "Bob").UserId, Status = "Connected" }]));

        var chart = await OpenChartAsync(app, "Sol");
        // The edit form is opened from the chart's Mars page rather than from the chart page.
        await app.TapAsync((await OpenPlanetAsync(app, chart, Planet.Mars)).EditChartCommand);
        var edit = await app.WaitForViewModelAsync<EditChartViewModel>();
        await app.UntilAsync(() => edit.Name == "Sol", "the edit form");
        // The time is marked unknown and cleared before saving.
        await app.Ui(() => (edit.Name, edit.IsBirthTimeNull, edit.BirthTime) = ("Solveig", true, null));
        await app.TapAsync(edit.SaveCommand);
        // After saving, the chart page comes back and not the dashboard.
        await app.WaitForPageAsync<ChartPage>();
        // The chart page shows the new name and no birth time without being reopened.
        await app.UntilAsync(() => chart.Title == "Solveig" && !chart.HasBirthTime, "the chart page showing the edit");
        // The backend row lost its time.
        Assert.Null(sol.BirthTime);
        await app.TapAsync(chart.BackCommand);

        chart = await OpenChartAsync(app, "Bob");
        await app.TapAsync(chart.EditChartCommand);
        edit = await app.WaitForViewModelAsync<EditChartViewModel>();
        await app.UntilAsync(() => edit.Name == "Bob", "the edit form");
        // A friend's chart cannot be edited, and the form shows the friend's own birth data as
        // AddUser stored it.
        Assert.Equal((false, new DateTime(1988, 11, 3), new TimeSpan(8, 15, 0)), (edit.IsEditable, edit.BirthDate, edit.BirthTime));
        // The responder answers the delete prompt with its last button, which leaves the friend in
        // place and the form open.
        UserDialogs.Responder = prompt => prompt.Buttons[^1];
        await app.TapAsync(edit.DeleteCommand);
        Assert.IsType<EditChartPage>(await app.PageOnScreenAsync());
        // Answering with the first button confirms the delete, which returns to the dashboard.
        UserDialogs.Responder = prompt => prompt.Buttons[0];
        await app.TapAsync(edit.DeleteCommand);
        await app.WaitForPageAsync<DashboardPage>();
        // The friendship row is gone from the store.
        Assert.DoesNotContain(app.Store.Connections, c => c.OwnerId == me.UserId && c.Status == "Connected");
    }

    [Fact]
    public async Task F6_TapRequestInTheList_ConfirmOpensAddChartWithIt_OtherStatusNothing_FreeLimitGoesToPaywall()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app);
        // One outgoing pending row owned by the user with only a name and a phone, and one
        // incoming request.
        await app.WithStoreAsync(s => s.Connections.AddRange([new Conn { OwnerId = me.UserId, Status = "Pending", FirstName = "Ola", PhoneNumber = NewMobile() },
            new Conn { OwnerId = AddUser(s, "Pia").UserId, RelatedUserId = me.UserId, Status = "Pending" }]));
        var tab = await OpenConnectionsAsync(app);
        var cells = await app.Ui(() => tab.Connections.Cast<ConnectionRequestCellViewModel>().ToList());
        var pia = cells.Single(c => c.DisplayName == "Pia");

        // The edit command on the outgoing row does nothing; the dashboard stays on screen.
        await app.TapAsync(tab.EditChartCommand, cells.Single(c => c.DisplayName == "Ola"));
        Assert.IsType<DashboardPage>(await app.PageOnScreenAsync());

        // On the incoming request it opens the add-chart form filled with the requester's name.
        await app.TapAsync(tab.EditChartCommand, pia);
        var add = await app.WaitForViewModelAsync<AddChartViewModel>();
        await app.UntilAsync(() => add.Name == "Pia", "the form with Pia");
        await app.Ui(() => (add.Pronoun, add.BirthTime) = (add.Pronouns[0], new TimeSpan(8, 15, 0)));
        await ChoosePlaceAsync(app, add, "Paris");
        await app.TapAsync(add.SaveCommand);
        await app.WaitForPageAsync<DashboardPage>();
        // The request row keeps its Pending status.
        var request = app.Store.Connections.Single(c => c.RelatedUserId == me.UserId);
        // The new chart is tied to the request through RelationshipId.
        var saved = app.Store.Connections.Single(c => c.OwnerId == me.UserId && c.RelationshipId == request.Id);
        Assert.Equal(("Pia", "Paris, France", "Pending"), (saved.FirstName, saved.BirthPlace, request.Status));

        // One more chart is added on the server and the list refreshed before the same tap.
        await app.WithStoreAsync(s => s.Connections.Add(Chart(me, "Quinn")));
        await app.TapAsync(tab.RefreshCommand);
        await app.TapAsync(tab.EditChartCommand, pia);
        // This time the tap reaches the connection paywall, whose Screen names the connections
        // tab's view model.
        Assert.Equal(nameof(ConnectionsTabViewModel), (await app.WaitForViewModelAsync<ConnectionPaywallViewModel>()).Screen);
    }

    [Fact]
    public async Task F7_ContactsFromTheAddressBook_PagedByTen_PrefixSearch_StatusFromBackend()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app, phone: NewMobile());
        // The three numbers belong to a friend, a user with a request to the signed-up user, and
        // an outgoing pending invite.
        var (bob, cara, dora) = (NewMobile(), NewMobile(), NewMobile());
        await app.WithStoreAsync(s =>
        {
            s.Connections.Add(new Conn { OwnerId = me.UserId, RelatedUserId = AddUser(s, "Bob", bob).UserId, Status = "Connected" });
            s.Connections.Add(new Conn { OwnerId = AddUser(s, "Cara", cara).UserId, RelatedUserId = me.UserId, Status = "Pending" });
            s.Connections.Add(new Conn { OwnerId = me.UserId, Status = "Pending", FirstName = "Dora", PhoneNumber = dora });
        });
        // Five named contacts and twenty generated ones make 25 entries in the address book.
        AddContacts(("Bob", "Adams", bob), ("Cara", "Baker", cara), ("Dora", "Cole", dora), ("Sam", "Smith", NewMobile()), ("Sara", "Smithers", NewMobile()));
        // Two-digit numbering keeps the generated names in numeric order when sorted as text.
        AddContacts(Enumerable.Range(1, 20).Select(i => ($"Given{i:00}", $"Family{i:00}", NewMobile())).ToArray());

        var contacts = await OpenContactsAsync(app);
        // Contacts are listed alphabetically, so the three known contacts come before the
        // generated ones.
        Assert.Equal(new[] { "Bob Adams", "Cara Baker", "Dora Cole", "Given01 Family01" }, contacts.Items.Take(4).Select(c => c.DisplayName));
        // Each contact's status comes from the backend: friend is Connected, incoming request is
        // Confirm, outgoing invite is Pending, and an unknown number is Invite.
        Assert.Equal(new[] { ConnectionStatus.Connected, ConnectionStatus.Confirm, ConnectionStatus.Pending, ConnectionStatus.Invite },
            contacts.Items.Take(4).Select(c => c.StatusType));
        // HasUser is set for a contact whose number belongs to an app user.
        Assert.True(contacts.Items[0].HasUser);
        // The list is paged by ten: 10, then 20, then the last five of the 25.
        Assert.Equal(10, contacts.Items.Count);
        await app.TapAsync(contacts.LoadMoreCommand);
        Assert.Equal(20, contacts.Items.Count);
        await app.TapAsync(contacts.LoadMoreCommand);
        await app.TapAsync(contacts.LoadMoreCommand);
        // After the third tap still exactly five entries follow the first twenty, so loading past
        // the end adds nothing.
        Assert.Equal(new[] { "Given18 Family18", "Given19 Family19", "Given20 Family20", "Sam Smith", "Sara Smithers" }, contacts.Items.Skip(20).Select(c => c.DisplayName));

        // A lower-case prefix matches the family names of both contacts starting with it.
        await app.Ui(() => contacts.Search = "smi");
        await app.TapAsync(contacts.SearchCommand);
        Assert.Equal(new[] { "Sam Smith", "Sara Smithers" }, contacts.Items.Select(c => c.DisplayName));
        // Clearing the search brings back the first page of ten without running the search
        // command.
        await app.Ui(() => contacts.Search = "");
        await app.UntilAsync(() => contacts.Items?.Count == 10, "the whole list again");

        // A contact added to the address book after opening appears first after a refresh, since
        // it sorts first.
        AddContacts(("Abe", "Aaron", NewMobile()));
        await app.TapAsync(contacts.RefreshCommand);
        Assert.Equal("Abe Aaron", contacts.Items[0].DisplayName);
    }

    [Fact]
    public async Task F7_ContactsAccessRefused_StaysOnAddConnection()
    {
        await using var app = await AppHarness.StartAsync(backend);
        await SignUpAsync(app, phone: NewMobile());
        await app.TapAsync((await OpenConnectionsAsync(app)).AddChartCommand);
        var add = await app.WaitForViewModelAsync<AddConnectionViewModel>();
        // The headless device refuses every permission request from now on.
        HeadlessDevice.RefusesPermissions = true;

        await app.TapAsync(add.AddContactsChartCommand);

        // The same add-connection view model is still on screen.
        Assert.Same(add, (await app.PageOnScreenAsync()).BindingContext);
        // app.Screens never held a contacts page.
        Assert.DoesNotContain(app.Screens, p => p is ContactsPage);
    }

    [Fact]
    public async Task F8_InviteContact_RecordedOnBackend_ConfirmationPopup_ThenAddItsChart()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app, phone: NewMobile());
        var uma = NewMobile();
        AddContacts(("Uma", "Vance", uma));
        // Two email addresses are added to the contact; the invite uses the first, in lower case.
        HeadlessDevice.AddressBook[0].Emails.AddRange([new ContactEmail("Uma.Vance@Mail.example"), new ContactEmail("uma@work.example")]);
        var contacts = await OpenContactsAsync(app);

        // Inviting a contact with no app account creates a pending row owned by the user.
        await app.TapAsync(contacts.InviteCommand, contacts.Items[0]);
        var invite = app.Store.Connections.Single(c => c.OwnerId == me.UserId);
        // The row holds the contact's full name, phone, first email lowercased and Pending.
        Assert.Equal(("Uma Vance", uma, "uma.vance@mail.example", "Pending"), (invite.FirstName, invite.PhoneNumber, invite.Email, invite.Status));
        await app.UntilAsync(() => app.Popups.Count == 1, "the confirmation popup");
        var confirmation = (ConfirmationInviteViewModel)app.Popups[0].BindingContext;
        // HasUser is false because the contact's number belongs to no user.
        Assert.False(confirmation.HasUser);

        await app.TapAsync(confirmation.AddChartCommand);
        var add = await app.WaitForViewModelAsync<AddChartViewModel>();
        // The add-chart form opens with the invited contact's full name.
        await app.UntilAsync(() => add.Name == "Uma Vance", "the form");
        await app.Ui(() => (add.Pronoun, add.BirthDate, add.IsBirthTimeNull) = (add.Pronouns[2], new DateTime(1985, 6, 12), true));
        await ChoosePlaceAsync(app, add, "Toronto");
        await app.TapAsync(add.SaveCommand);
        await app.WaitForPageAsync<DashboardPage>();
        // The birth data is saved into the invite row itself.
        Assert.Equal((new DateTime(1985, 6, 12), "pl-tor-006"), (invite.BirthDate.Value, invite.PlaceId));
        // No second row was created.
        Assert.Single(app.Store.Connections, c => c.OwnerId == me.UserId);
    }

    [Fact]
    public async Task F8_Invite_RefusesLandline_NumberChosenFromSheet_CancelDoesNothing_ServerFailureToast_ViewChartGoesBack()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var mine = NewMobile();
        var me = await SignUpAsync(app, phone: mine);
        var wes = NewMobile();
        // The first contact's only number is refused as a landline; the second contact carries the
        // user's own number.
        AddContacts(("Wes", "Xu", "+44 20 7946 0018"), ("Myself", "Too", mine));
        // A mobile is added as the first contact's second number, so an invite must choose between
        // two numbers.
        HeadlessDevice.AddressBook[0].Phones.Add(new ContactPhone(wes));
        var contacts = await OpenContactsAsync(app);
        var (wesCell, selfCell) = (contacts.Items.Single(c => c.DisplayName == "Wes Xu"), contacts.Items.Single(c => c.DisplayName == "Myself Too"));

        Snackbar.LastShown = null;
        // The first invite ends in the landline toast.
        await app.TapAsync(contacts.InviteCommand, wesCell);
        Assert.Equal("This number appears to be a landline or unsupported phone type.", await ToastAsync(app));
        // From here the number sheet is answered with its last button, which cancels the invite.
        UserDialogs.Responder = prompt => prompt.Buttons[^1];
        await app.TapAsync(contacts.InviteCommand, wesCell);
        // Inviting one's own number fails on the server and shows the generic failure toast.
        await app.TapAsync(contacts.InviteCommand, selfCell);
        Assert.Equal("Sorry, something went wrong while sending the invitation. Please try again.", await ToastAsync(app));
        // Neither the cancelled nor the failed invite left a row or a popup.
        Assert.DoesNotContain(app.Store.Connections, c => c.OwnerId == me.UserId);
        Assert.Empty(app.Popups);

        // Answering with the sheet's second button picks the mobile number.
        UserDialogs.Responder = prompt => prompt.Buttons[1];
        await app.TapAsync(contacts.InviteCommand, wesCell);
        // The invite row holds the chosen mobile.
        Assert.Equal(wes, app.Store.Connections.Single(c => c.OwnerId == me.UserId).PhoneNumber);
        await app.UntilAsync(() => app.Popups.Count == 1, "the confirmation popup");
        // View chart from the popup closes it and returns to the dashboard.
        await app.TapAsync(((ConfirmationInviteViewModel)app.Popups[0].BindingContext).ViewChartCommand);
        await app.WaitForPageAsync<DashboardPage>();
        Assert.Empty(app.Popups);
    }

    [Fact]
    public async Task F8_AddChartAfterInvite_PremiumWithTenGetsToast()
    {
        // The harness is named premium because its user buys All Access.
        await using var premium = await AppHarness.StartAsync(backend);
        var rich = await SignUpAsync(premium, premium: true, phone: NewMobile());
        // Ten charts already put the premium user at the cap.
        await premium.WithStoreAsync(s => s.Connections.AddRange(Enumerable.Range(1, 10).Select(i => Chart(rich, $"Chart {i}"))));
        AddContacts(("Yara", "Zane", NewMobile()));
        var book = await OpenContactsAsync(premium);
        await premium.TapAsync(book.InviteCommand, book.Items[0]);
        await premium.UntilAsync(() => premium.Popups.Count == 1, "the confirmation popup");
        Snackbar.LastShown = null;
        // Add chart from the invite popup stops with the cap toast and then leaves for the
        // dashboard.
        await premium.TapAsync(((ConfirmationInviteViewModel)premium.Popups[0].BindingContext).AddChartCommand);
        Assert.Equal("Custom chart limit (10) reached", await ToastAsync(premium));
        await premium.WaitForPageAsync<DashboardPage>();
    }

    [Fact]
    public async Task F9_ConnectWithContactWhoUsesTheApp_RequestConfirmed_CellRefreshed_ListShowsFriend()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app, phone: NewMobile());
        var (cara, dee) = (NewMobile(), NewMobile());
        Conn request = null;
        // An incoming request from a contact who uses the app.
        await app.WithStoreAsync(s => s.Connections.Add(request = new Conn { OwnerId = AddUser(s, "Cara", cara).UserId, RelatedUserId = me.UserId, Status = "Pending" }));
        // A second app user with no connection row.
        await app.WithStoreAsync(s => AddUser(s, "Dee", dee));
        AddContacts(("Cara", "Baker", cara), ("Dee", "Ford", dee));
        var contacts = await OpenContactsAsync(app);

        // Dee uses the app too, with no request between them: the invite asks her to connect.
        await app.TapAsync(contacts.InviteCommand, contacts.Items.Single(c => c.DisplayName == "Dee Ford"));
        // The popup's description names the invited contact, showing a request was sent to that
        // user.
        await app.UntilAsync(() => app.Popups.Count == 1 && ((ConfirmationInviteViewModel)app.Popups[0].BindingContext).Description.Contains("Dee Ford"), "the request to Dee");
        await app.ClosePopupAsync();

        var cell = contacts.Items.Single(c => c.DisplayName == "Cara Baker");
        // The requester's contact shows Confirm.
        Assert.Equal(ConnectionStatus.Confirm, cell.StatusType);

        // Confirming from the contacts list marks the row Connected.
        await app.TapAsync(contacts.ConfirmCommand, cell);
        Assert.Equal("Connected", request.Status);
        // The cell's status updates in place without reloading the contacts.
        Assert.Equal(ConnectionStatus.Connected, cell.StatusType);

        // Backing out twice returns to the dashboard.
        await app.TapAsync(contacts.BackCommand);
        await app.TapAsync((await app.WaitForViewModelAsync<AddConnectionViewModel>()).BackCommand);
        await app.WaitForPageAsync<DashboardPage>();
        var tab = ((DashboardViewModel)(await app.PageOnScreenAsync()).BindingContext).ConnectionsTabViewModel;
        // The connections list shows the accepted contact as a friend.
        await app.UntilAsync(() => tab.Connections?.OfType<ConnectionCellViewModel>().Any(c => c.DisplayName == "Cara") == true, "Cara as a friend");
    }

    [Fact]
    public async Task F10_FriendsChart_ProfileBigThreePlanetsAndWheelFromBackend_RefreshShowsChanges()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app);
        User bob = null;
        // The added user is captured inside the store action to read its birth data below.
        await app.WithStoreAsync(s => s.Connections.Add(new Conn { OwnerId = me.UserId, RelatedUserId = (bob = AddUser(s, "Bob")).UserId, Status = "Connected" }));
        // The expected chart is computed from the friend's stored birth data.
        var natal = Astro.NatalOf(bob.BirthDate, bob.BirthTime);

        var chart = await OpenChartAsync(app, "Bob");
        // A friend's chart page shows the name, a possessive title, FriendChart set, a known birth
        // time and Connected status.
        Assert.Equal(("Bob", "Bob's Birth Chart", true, ConnectionStatus.Connected), (chart.Title, chart.FriendChart, chart.HasBirthTime, chart.StatusType));
        // The three primary subtitles are the Sun, Moon and Ascendant signs in that order.
        Assert.Equal(new[] { natal.SignName("Sun"), natal.SignName("Moon"), natal.SignName("Ascendant") }, chart.PrimalItems.Select(c => c.Subtitle));
        Assert.Equal((natal.SignName("Venus"), natal.HouseOf("Venus")), chart.PlanetItems.Where(c => c.Planet == Planet.Venus).Select(c => (c.Zodiac.ToString(), c.HouseId)).Single());
        var page = (ChartPage)await app.PageOnScreenAsync();
        // Single fails unless the page has exactly one wheel canvas.
        var canvas = await app.Ui(() => ((IVisualTreeElement)page).GetVisualTreeDescendants().OfType<SKCanvasView>().Single());
        // The chart page uses ExpandCommand to show the wheel.
        await app.Ui(() => chart.ExpandCommand.Execute(null));
        await app.UntilAsync(() => AppHarness.PlanetDots(canvas.LastImage) > 0, "the planets drawn on the wheel");

        // The friend's birth time is removed on the server.
        await app.WithStoreAsync(_ => bob.BirthTime = null);
        await app.TapAsync(chart.RefreshCommand);
        // After the refresh there is no time, the wheel is collapsed and the Moon's subtitle, at
        // index 1, reads Unknown.
        Assert.Equal((false, false, "Unknown"), (chart.HasBirthTime, chart.IsExpanded, chart.PrimalItems[1].Subtitle));
    }

    [Fact]
    public async Task F11_FriendsPlanet_ComparisonPagesForPremium_LinkOpensMyOwnReading()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app, premium: true);
        User bob = null;
        await app.WithStoreAsync(s => s.Connections.Add(new Conn { OwnerId = me.UserId, RelatedUserId = (bob = AddUser(s, "Bob")).UserId, Status = "Connected" }));
        // Both charts are computed from the stored birth data to compare the page's signs.
        var (mine, his) = (Astro.NatalOf(me.BirthDate, me.BirthTime), Astro.NatalOf(bob.BirthDate, bob.BirthTime));

        var detail = await OpenPlanetAsync(app, await OpenChartAsync(app, "Bob"), Planet.Venus);
        // The page title is the friend's possessive planet name, the primary sign is the user's
        // and the secondary is the friend's; premium makes it swipeable.
        Assert.Equal(("Bob's Venus", "Venus", mine.SignName("Venus"), his.SignName("Venus"), true), (detail.Title, detail.Planet, detail.PrimaryZodiac, detail.SecondaryZodiac, detail.IsSwipeable));
        Assert.True(detail.Items.Count > 2);
        // One page per item.
        Assert.Equal(detail.Items.Count, detail.Pages);
        // The first item is the about-chart cell.
        Assert.IsType<ViewModels.Connections.Cells.AboutChartCellViewModel>(detail.Items[0]);
        await app.Ui(() => detail.Position = 1);
        // Position is zero-based and Index one-based: Position 1 gives Index 2 and the comparison
        // title for that page.
        Assert.Equal(("Compare: Venus+Venus", 2), (detail.Title, detail.Index));

        // The link opens the user's own reading of the same planet with the user's own sign.
        await app.TapAsync(detail.HyperlinkCommand);
        var reading = await app.WaitForViewModelAsync<ViewModels.MyChart.MyChartDetailViewModel>();
        Assert.Equal(("Venus", mine.SignName("Venus")), (reading.Planet, reading.Zodiac));
        var dashboard = (DashboardViewModel)app.Screens.Last(p => p is DashboardPage).BindingContext;
        // The dashboard underneath switches to the chart tab, index 0.
        await app.UntilAsync(() => dashboard.SelectedIndex == 0, "the My chart tab");
    }

    [Fact]
    public async Task F11_FreeUser_FriendsPlanetShowsOnlyItsReading_NoComparison()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app);
        await app.WithStoreAsync(s => s.Connections.Add(new Conn { OwnerId = me.UserId, RelatedUserId = AddUser(s, "Bob").UserId, Status = "Connected" }));

        var detail = await OpenPlanetAsync(app, await OpenChartAsync(app, "Bob"), Planet.Venus);

        // Without premium the planet page is neither premium nor swipeable.
        Assert.Equal((false, false), (detail.IsPremium, detail.IsSwipeable));
        // A single item, the about-chart cell, with no comparison pages.
        Assert.IsType<ViewModels.Connections.Cells.AboutChartCellViewModel>(Assert.Single(detail.Items));
    }

    [Fact]
    public async Task F12_CompareTwoCharts_SunMoonRisingAndTheRest()
    {
        await using var app = await AppHarness.StartAsync(backend);
        var me = await SignUpAsync(app);
        User bob = null;
        // Bob does not know his birth time.
        await app.WithStoreAsync(s => { s.Connections.Add(new Conn { OwnerId = me.UserId, RelatedUserId = (bob = AddUser(s, "Bob")).UserId, Status = "Connected" }); bob.BirthTime = null; });
        // The friend's chart is computed without a time; the Sun sign is still known.
        var (mine, his) = (Astro.NatalOf(me.BirthDate, me.BirthTime), Astro.NatalOf(bob.BirthDate, bob.BirthTime));
        var chart = await OpenChartAsync(app, "Bob");

        await app.TapAsync(chart.CompareChartCommand);
        var compare = await app.WaitForViewModelAsync<CompareChartViewModel>();
        // The comparison loads asynchronously; Items turning non-null is the sign it has loaded.
        await app.UntilAsync(() => compare.Items != null, "the comparison");

        // The user's and the friend's names, in that order.
        Assert.Equal(("Ada", "Bob"), (compare.PrimaryUser, compare.SecondaryUser));
        // The friend's Moon and Rising need a birth time and show Unknown; the Sun shows both
        // signs.
        Assert.Equal(new[] { ("Sun", mine.SignName("Sun"), his.SignName("Sun")), ("Moon", mine.SignName("Moon"), "Unknown"), ("Rising", mine.SignName("Ascendant"), "Unknown") },
            new[] { compare.Sun, compare.Moon, compare.Rising }.Select(c => (c.Planet, c.PrimaryZodiac, c.SecondaryZodiac)));
        // The other eight planets follow in this order.
        Assert.Equal(new[] { "Mercury", "Venus", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Pluto" }, compare.Items.Select(c => c.Planet));
        // The last item, Pluto, carries both signs.
        Assert.Equal((mine.SignName("Pluto"), his.SignName("Pluto")), (compare.Items[^1].PrimaryZodiac, compare.Items[^1].SecondaryZodiac));
    }

    #region Steps

    /// <summary>
    /// A new user signs up through the app; free users close the paywall, premium ones buy All
    /// Access. With a phone, the backend holds it (as verified before) and the app restarts.
    /// </summary>
    static async Task<User> SignUpAsync(AppHarness app, bool premium = false, string phone = null)
    {
        // The user is looked up in the store by the email signed up with.
        var me = app.Store.ByEmail(await app.SignUpWithBirthDataAsync());
        if (premium)
            await app.BuyAllAccessAsync();
        else
            await app.ClosePaywallAsync();
        // A phone is written straight into the user record, as if verified earlier, then the app
        // restarts to start over with it.
        if (phone != null)
        {
            await app.WithStoreAsync(_ => me.PhoneNumber = phone);
            await app.RestartAsync();
            await app.WaitForPageAsync<DashboardPage>();
            // A free user meets the paywall again after the restart and closes it.
            if (!premium)
                await app.ClosePaywallAsync();
        }
        return me;
    }

    static User AddUser(Store store, string name, string phone = null)
    {
        var email = AppHarness.NewEmail();
        // Every added user gets the same fixed birth date and time, which the friend-chart tests
        // compare against, and is marked onboarded.
        var user = new User { Email = email, EmailHash = Store.Sha(email), FirstName = name, BirthDate = new DateTime(1988, 11, 3), BirthTime = "08:15:00", PhoneNumber = phone, HasCompletedOnboarding = true };
        store.Users.Add(user);
        return user;
    }

    /// <summary>A UK mobile number no other test uses, in E.164.</summary>
    static string NewMobile() => "+447400" + Random.Shared.Next(100000, 1000000);

    /// <summary>
    /// A hand-made chart row has no related user and no status; its fixed birth data and place are
    /// what the edit-form test expects.
    /// </summary>
    static Conn Chart(User owner, string name) =>
        new() { OwnerId = owner.UserId, FirstName = name, BirthDate = new DateTime(1995, 2, 20), BirthTime = "21:40:00", BirthPlace = "London, UK", PlaceId = "pl-lon-008" };

    /// <summary>The user taps the Connections tab of the dashboard on screen.</summary>
    static async Task<ConnectionsTabViewModel> OpenConnectionsAsync(AppHarness app)
    {
        var dashboard = (DashboardViewModel)(await app.PageOnScreenAsync()).BindingContext;
        // Index 3 is the connections tab; the index is set and then the change command is run with
        // the same index.
        await app.Ui(() => dashboard.SelectedIndex = 3);
        await app.TapAsync(dashboard.SelectedIndexChangedCommand, 3);
        var tab = dashboard.ConnectionsTabViewModel;
        // Initialized signals the list has loaded.
        await app.UntilAsync(() => tab.Initialized, "the connections list");
        return tab;
    }

    /// <summary>The user opens the connections tab and taps the chart with this name.</summary>
    static async Task<ChartViewModel> OpenChartAsync(AppHarness app, string name)
    {
        var tab = await OpenConnectionsAsync(app);
        // The list may load before the named entry appears, so the name is awaited.
        await app.UntilAsync(() => tab.Connections?.Any(c => Name(c) == name) == true, $"{name} in the list");
        // Only friend and chart cells are considered, so a request from someone of the same name
        // is never opened.
        await app.TapAsync(tab.ViewChartCommand, await app.Ui(() => tab.Connections.OfType<ConnectionCellViewModel>().Single(c => Name(c) == name)));
        var chart = await app.WaitForViewModelAsync<ChartViewModel>();
        // PlanetItems turning non-null is the sign the chart has loaded.
        await app.UntilAsync(() => chart.PlanetItems != null, "the chart");
        return chart;
    }

    /// <summary>Contacts in the phone's address book: given and family name, one phone number each.</summary>
    static void AddContacts(params (string Given, string Family, string Phone)[] people)
    {
        // The address book is shared, so additions are made under a lock on it.
        lock (HeadlessDevice.AddressBook)
            HeadlessDevice.AddressBook.AddRange(people.Select(p => new Contact(Guid.NewGuid().ToString("N"), null, p.Given, null, p.Family, null,
                [new ContactPhone(p.Phone)], [], $"{p.Given} {p.Family}")));
    }

    /// <summary>
    /// A user with a phone taps Add on the connections tab, then "from my contacts", and allows
    /// contacts access; the app goes on to the contacts page.
    /// </summary>
    static async Task<ContactsViewModel> OpenContactsAsync(AppHarness app)
    {
        await app.TapAsync((await OpenConnectionsAsync(app)).AddChartCommand);
        await app.TapAsync((await app.WaitForViewModelAsync<AddConnectionViewModel>()).AddContactsChartCommand);
        var contacts = await app.WaitForViewModelAsync<ContactsViewModel>();
        // Waits for a non-empty list and no busy state, so the first page has fully loaded.
        await app.UntilAsync(() => contacts.Items?.Count > 0 && !contacts.IsBusy, "the contacts");
        return contacts;
    }

    /// <summary>On a chart, the user taps the planet's cell and waits for its page.</summary>
    static async Task<ChartDetailViewModel> OpenPlanetAsync(AppHarness app, ChartViewModel chart, Planet planet)
    {
        // Only PlanetItems are searched, and Single requires exactly one match.
        await app.TapAsync(chart.PlanetChartCommand, await app.Ui(() => chart.PlanetItems.Single(c => c.Planet == planet)));
        var detail = await app.WaitForViewModelAsync<ChartDetailViewModel>();
        // Items turning non-null is the sign the planet page has loaded.
        await app.UntilAsync(() => detail.Items != null, "the planet page");
        return detail;
    }

    /// <summary>A user without a phone taps Add on the connections tab and gets the add-phone step.</summary>
    static async Task<AddPhoneViewModel> OpenAddPhoneAsync(AppHarness app)
    {
        await app.TapAsync((await OpenConnectionsAsync(app)).AddChartCommand);
        // Reaching the add-phone view model confirms the user has no phone.
        return await app.WaitForViewModelAsync<AddPhoneViewModel>();
    }

    /// <summary>A user with a phone taps Add on the connections tab, then "add a chart by hand".</summary>
    static async Task<AddChartViewModel> OpenAddChartAsync(AppHarness app)
    {
        await app.TapAsync((await OpenConnectionsAsync(app)).AddChartCommand);
        var addConnection = await app.WaitForViewModelAsync<AddConnectionViewModel>();
        // The user has a phone, so the add-connection page opens first.
        await app.TapAsync(addConnection.AddManualChartCommand);
        return await app.WaitForViewModelAsync<AddChartViewModel>();
    }

    /// <summary>The user opens the place search popup, types a city and taps the first place found.</summary>
    static async Task ChoosePlaceAsync(AppHarness app, AddChartViewModel chart, string city)
    {
        // The place search popup is the last one opened.
        await app.TapAsync(chart.BirthPlaceCommand);
        var search = (ViewModels.Popup.PlaceSearchViewModel)app.Popups[^1].BindingContext;
        // The text change goes from empty to the city, which starts the search.
        await app.TapAsync(search.TextChangedCommand, new TextChangedEventArgs("", city));
        // Selecting the first result chooses the place and closes the popup.
        await app.Ui(() => search.SelectedItem = search.ListItems[0]);
        // Both the popup closing and the form's place being set are awaited.
        await app.UntilAsync(() => app.Popups.Count == 0 && chart.BirthPlace != null, "the place chosen");
    }

    /// <summary>The user opens the country popup, searches and taps the first country found.</summary>
    static async Task ChooseCountryAsync(AppHarness app, AddPhoneViewModel addPhone, string country)
    {
        await app.TapAsync(addPhone.LocationCommand);
        var countries = (ViewModels.Popup.CountryViewModel)app.Popups[^1].BindingContext;
        // Setting the search text filters the countries; the first match is then picked.
        await app.Ui(() => countries.CountrySearch = country);
        await app.Ui(() => countries.SelectedItem = countries.ListItems[0]);
        // The popup closes and the form's location is set.
        await app.UntilAsync(() => app.Popups.Count == 0 && addPhone.Location != null, "the country chosen");
    }

    /// <summary>The user types a 4-digit code, which verifies itself, and waits for the answer.</summary>
    static async Task EnterCodeAsync(AppHarness app, ConfirmPhoneViewModel confirm, string code)
    {
        // The code verifies itself once entered, so no command is run here.
        await app.Ui(() => confirm.Code = code);
        // The check ends in either an error on the screen or a popup.
        await app.UntilAsync(() => confirm.HasCodeError || app.Popups.Count > 0, "the code checked");
    }

    /// <summary>The next toast (snackbar) shown; reset <c>Snackbar.LastShown</c> before the step.</summary>
    static async Task<string> ToastAsync(AppHarness app)
    {
        await app.UntilAsync(() => Snackbar.LastShown != null, "a toast");
        // The text is read and LastShown cleared, so the next call waits for a new toast.
        var text = Snackbar.LastShown.Text;
        Snackbar.LastShown = null;
        return text;
    }

    /// <summary>
    /// Both cell types give the connection's first name; any other cell gives null and so never
    /// matches a name.
    /// </summary>
    static string Name(ViewModels.BaseCellViewModel cell) => cell switch
    {
        ConnectionCellViewModel c => c.Connection.FirstName,
        ConnectionRequestCellViewModel r => r.Connection.FirstName,
        _ => null
    };

    #endregion
}
