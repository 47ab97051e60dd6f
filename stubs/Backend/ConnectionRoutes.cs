// Stand-in for the Eldetec API's connection routes (those the app's ConnectionsService calls): charts
// made by hand, requests between users, invites to people who have not signed up yet (the invite text
// is printed on the console, as an SMS gateway's stand-in), contact matching by hashed phone numbers
// and e-mails, and each connection's chart, wheel and comparison content.
namespace Backend;

public static class ConnectionRoutes
{
    public record ConnectionRequest(string? Id, string? FirstName, int Pronoun, DateTime? BirthDate, string? BirthPlace, string? PlaceId, string? BirthTime);
    public record InviteRequest(string? FirstName, DateTime? BirthDate, string? PhoneNumber, string? Email, string? UserProfileId);
    public record ContactRequest(string? Id, string? GivenName, List<string>? PhoneNumbers, List<string>? Email);

    static readonly string[] ComparablePoints = [.. Astro.Natal.Points, "Rising", "The Nodes"];

    public static void Map(RouteGroupBuilder authorized)
    {
        var group = authorized.MapGroup("connections");

        group.MapGet("", (HttpContext http, Store store) =>
        {
            var me = http.Me();
            store.LinkInvites(me);
            var mine = store.Connections.Where(c => c.OwnerId == me.UserId || (c.RelatedUserId == me.UserId && c.Status != "Declined")).ToList();
            return Results.Json(new
            {
                ActiveCount = mine.Count(c => c.Status == "Connected"),
                InActiveCount = mine.Count(c => c.Status == "Declined"),
                TotalCount = Charts(store, me),
                ActiveConnections = mine.Select(c => View(c, me, store, true)).ToList()
            });
        });

        group.MapGet("{id}", (string id, HttpContext http, Store store) => Found(id, http, store, c => View(c, http.Me(), store)));
        group.MapGet("{id}/profile", (string id, HttpContext http, Store store) => Found(id, http, store, c => View(c, http.Me(), store)));
        group.MapGet("{id}/chart", (string id, HttpContext http, Store store) => Found(id, http, store, c =>
            NatalOf(c, http.Me(), store)?.ChartContent() ?? new { SignContent = Array.Empty<object>(), HouseContent = Array.Empty<object>() }));
        group.MapGet("{id}/wheelchart", (string id, HttpContext http, Store store) => Found(id, http, store, c =>
            NatalOf(c, http.Me(), store)?.Wheel() ?? new { Chart = (object?)null, SignIntercepts = Array.Empty<object>() }));

        group.MapGet("{id}/comparison", (string id, string? planet, HttpContext http, Store store) =>
        {
            var me = http.Me();
            if (Find(store, me, id) is not { } c)
                return BackendServer.Error("No such connection.", 404);
            if (Astro.NatalOf(me.BirthDate, me.BirthTime) is not { } mine || NatalOf(c, me, store) is not { } theirs || !ComparablePoints.Contains(planet))
                return BackendServer.Error("Nothing to compare.");
            return Results.Json(mine.Comparison(theirs, planet!, Shown(c, me, store).FirstName ?? "them"));
        });

        group.MapPost("", (ConnectionRequest body, HttpContext http, Store store) =>
        {
            var me = http.Me();
            if ((Invalid(body) ?? OverCap(store, me)) is { } error)
                return error;
            var c = Apply(new Conn { OwnerId = me.UserId }, body);
            store.Connections.Add(c);
            return Results.Json(View(c, me, store));
        });

        group.MapPut("", (ConnectionRequest body, HttpContext http, Store store) =>
        {
            var me = http.Me();
            var c = store.Connections.FirstOrDefault(c => c.Id == body.Id && c.OwnerId == me.UserId);
            // The person asked saves the asker's chart as their own chart for that request, under the cap of a new chart.
            if (c == null && Find(store, me, body.Id) is { Status: "Pending" } asked && asked.RelatedUserId == me.UserId)
            {
                c = store.Connections.FirstOrDefault(x => x.OwnerId == me.UserId && x.RelationshipId == asked.Id);
                if (c == null && (Invalid(body) ?? OverCap(store, me)) is { } error)
                    return error;
                if (c == null)
                    store.Connections.Add(c = new Conn { OwnerId = me.UserId, RelationshipId = asked.Id });
            }
            if (c == null)
                return BackendServer.Error("No such chart.", 404);
            return Invalid(body) ?? Results.Json(View(Apply(c, body), me, store));
        });

        group.MapDelete("{id}", (string id, HttpContext http, Store store) =>
        {
            var me = http.Me();
            if (Find(store, me, id) is not { } c)
                return BackendServer.Error("No such connection.", 404);
            if (c.OwnerId == me.UserId)
                store.Connections.Remove(c);
            else
                (c.RelatedUserId, c.Status) = (me.UserId, "Declined");
            return Results.Json(true);
        });

        group.MapDelete("{id}/chart", (string id, bool? delete, HttpContext http, Store store) =>
        {
            if (store.Connections.FirstOrDefault(c => c.Id == id && c.OwnerId == http.Me().UserId) is not { } c)
                return BackendServer.Error("No such chart.", 404);
            if (delete == true)
                store.Connections.Remove(c);
            else
                (c.BirthDate, c.BirthTime, c.BirthPlace, c.PlaceId) = (null, null, null, null);
            return Results.Json(true);
        });

        group.MapPost("confirm", (string? relationshipId, bool? requestAccepted, HttpContext http, Store store) =>
        {
            var me = http.Me();
            store.LinkInvites(me);
            if (store.Connections.FirstOrDefault(c => c.Id == relationshipId && c.RelatedUserId == me.UserId && c.Status == "Pending") is not { } c)
                return BackendServer.Error("No pending request with this id.", 404);
            c.Status = requestAccepted == true ? "Connected" : "Declined";
            return Results.Json(View(c, me, store));
        });

        group.MapPost("confirm/link", (string? relationshipId, HttpContext http, Store store) =>
        {
            var me = http.Me();
            if (Find(store, me, relationshipId) is not { Status: "Pending" } c)
                return BackendServer.Error("No pending request with this id.", 404);
            if (c.OwnerId == me.UserId)
                return BackendServer.Error("This request is your own.");
            (c.RelatedUserId, c.Status) = (me.UserId, "Connected");
            return Results.Json(View(c, me, store));
        });

        group.MapPost("invite", (InviteRequest body, HttpContext http, Store store) =>
        {
            var me = http.Me();
            var phone = string.IsNullOrWhiteSpace(body.PhoneNumber) ? null : Store.E164(body.PhoneNumber);
            var email = string.IsNullOrWhiteSpace(body.Email) ? null : body.Email.Trim().ToLowerInvariant();
            if (phone == null && email == null)
                return BackendServer.Error("A phone number or an e-mail is required.");
            var target = store.ById(body.UserProfileId) ?? store.Users.FirstOrDefault(u => (phone != null && u.PhoneNumber == phone) || u.Email.Equals(email, StringComparison.OrdinalIgnoreCase));
            if (target == me)
                return BackendServer.Error("You cannot invite yourself.");
            var c = store.Connections.FirstOrDefault(c => c.Status != "Unknown" && (target != null ? Between(c, me, target)
                : c.OwnerId == me.UserId && c.RelatedUserId == null && ((phone != null && c.PhoneNumber == phone) || (email != null && c.Email == email))));
            if (c?.Status == "Declined")
            {
                store.Connections.Remove(c);
                c = null;
            }
            if (c == null)
            {
                c = new Conn { OwnerId = me.UserId, RelatedUserId = target?.UserId, Status = "Pending", FirstName = body.FirstName, BirthDate = body.BirthDate?.Date, PhoneNumber = phone, Email = email };
                c.RelationshipId = c.Id;
                store.Connections.Add(c);
                if (target == null)
                    Console.WriteLine($"[{(phone != null ? "sms" : "mail")}] to {phone ?? email}: {me.FirstName} invited you to connect on Eldetec: https://go.example/Relationships/request?relationshipId={c.Id}");
            }
            return Results.Json(new { StatusCode = 200, Message = "Invitation sent.", RelationshipId = c.RelationshipId ?? c.Id, RelationshipProfileId = c.Id });
        });

        group.MapPost("contacts/status", (List<ContactRequest> body, HttpContext http, Store store) =>
        {
            var me = http.Me();
            store.LinkInvites(me);
            return Results.Json(body.Select(x =>
            {
                var (phones, emails) = (x.PhoneNumbers ?? [], x.Email ?? []);
                var user = store.Users.FirstOrDefault(u => u != me && ((u.PhoneNumber != null && phones.Contains(u.PhoneHash)) || emails.Contains(u.EmailHash)));
                var c = store.Connections.FirstOrDefault(c => c.Status != "Unknown" && (user != null ? Between(c, me, user)
                    : c.OwnerId == me.UserId && c.RelatedUserId == null && (phones.Contains(c.PhoneHash!) || emails.Contains(c.EmailHash!))));
                var status = c == null ? "Invite" : c.Status == "Connected" ? "Connected" : c.OwnerId == me.UserId ? "Pending" : c.Status == "Pending" ? "Confirm" : "Invite";
                var sun = user == null ? null : Astro.NatalOf(user.BirthDate, user.BirthTime)?.SignName("Sun");
                return new
                {
                    ContactId = x.Id, RelationshipId = c?.Id, HasUserProfile = user != null, UserProfileId = user?.UserId, FirstName = user?.FirstName ?? x.GivenName,
                    ImageUrl = user == null ? null : store.PhotoUrl(user, http.Request), SunSignId = sun == null ? 0 : Array.IndexOf(Astro.Signs, sun) + 1, SunSign = sun,
                    StatusType = status
                };
            }).ToList());
        });
    }

    static bool Between(Conn c, User a, User b) =>
        (c.OwnerId == a.UserId && c.RelatedUserId == b.UserId) || (c.OwnerId == b.UserId && c.RelatedUserId == a.UserId);

    /// <summary>The charts a user keeps besides connected friends.</summary>
    static int Charts(Store store, User me) => store.Connections.Count(c => c.OwnerId == me.UserId && c.Status != "Connected" && c.BirthDate != null);

    /// <summary>Free users keep up to 2 charts, subscribers up to 10.</summary>
    static IResult? OverCap(Store store, User me)
    {
        var cap = store.IsSubscribed(me.UserId) ? 10 : 2;
        return Charts(store, me) >= cap ? BackendServer.Error($"You can keep up to {cap} charts.") : null;
    }

    /// <summary>Seen by its owner, by the person asked, or by whoever holds the link of an invite nobody has taken up yet.</summary>
    static Conn? Find(Store store, User me, string? id)
    {
        store.LinkInvites(me);
        return store.Connections.FirstOrDefault(c => c.Id == id &&
            (c.OwnerId == me.UserId || c.RelatedUserId == me.UserId || (c.RelatedUserId == null && c.Status == "Pending")));
    }

    static IResult Found(string id, HttpContext http, Store store, Func<Conn, object> content) =>
        Find(store, http.Me(), id) is { } c ? Results.Json(content(c)) : BackendServer.Error("No such connection.", 404);

    static IResult? Invalid(ConnectionRequest body) =>
        string.IsNullOrWhiteSpace(body.FirstName) || body.BirthDate is null ? BackendServer.Error("Name and birth date are required.")
        : body.BirthTime != null && !TimeSpan.TryParse(body.BirthTime, out _) ? BackendServer.Error($"'{body.BirthTime}' is not a time of day.")
        : null;

    static Conn Apply(Conn c, ConnectionRequest body)
    {
        (c.FirstName, c.Pronoun, c.BirthDate, c.BirthPlace, c.PlaceId, c.BirthTime) = (body.FirstName, body.Pronoun, body.BirthDate?.Date, body.BirthPlace, body.PlaceId, body.BirthTime);
        return c;
    }

    /// <summary>
    /// What a viewer sees: the other user once connected, or the sender of a request; otherwise the
    /// chart as its owner entered it. Chart says whether their birth chart may be shown.
    /// </summary>
    static (string? FirstName, int Pronoun, DateTime? BirthDate, string? BirthTime, string? BirthPlace, string? PlaceId, string? Phone, bool Chart) Shown(Conn c, User me, Store store)
    {
        var other = c.OwnerId == me.UserId ? (c.Status == "Connected" ? store.ById(c.RelatedUserId) : null) : store.ById(c.OwnerId);
        return other != null
            ? (other.FirstName, other.Pronoun, other.BirthDate, other.BirthTime, other.BirthPlace, other.PlaceId, other.PhoneNumber, c.Status == "Connected")
            : (c.FirstName, c.Pronoun, c.BirthDate, c.BirthTime, c.BirthPlace, c.PlaceId, c.PhoneNumber, true);
    }

    static Astro.Natal? NatalOf(Conn c, User me, Store store) =>
        Shown(c, me, store) is { Chart: true } s ? Astro.NatalOf(s.BirthDate, s.BirthTime) : null;

    /// <summary>
    /// The ConnectionResponse (and ConnectionProfileResponse) the app reads. A pending request reads
    /// Confirm in the list of the person asked: it is theirs to confirm.
    /// </summary>
    static object View(Conn c, User me, Store store, bool list = false)
    {
        var s = Shown(c, me, store);
        var natal = s.Chart ? Astro.NatalOf(s.BirthDate, s.BirthTime) : null;
        var mine = Astro.NatalOf(me.BirthDate, me.BirthTime);
        var place = PlacesRoutes.Find(s.PlaceId);
        return new
        {
            c.Id, PrimaryUserId = c.OwnerId, c.RelatedUserId, c.RelationshipId, s.Pronoun, s.FirstName, s.BirthPlace, s.PlaceId, s.BirthDate, s.BirthTime,
            PhoneNumber = s.Phone, StatusType = c.OwnerId != me.UserId && c.Status == "Pending" && list ? "Confirm" : c.Status,
            UserZodiac = natal?.Zodiac(), UserZodiacCards = natal?.Cards("Connection"),
            ComparisonChart = natal != null && mine != null ? mine.ComparisonChart(natal, s.FirstName ?? "them") : null,
            Gender = 0, BirthPlaceLatitude = place?.Lat ?? 0, BirthPlaceLongitude = place?.Lon ?? 0, BirthPlaceTimeZone = place?.Tz ?? 0,
            HasBirthTime = natal?.HasTime ?? false, Horoscope = natal?.Horoscope()
        };
    }
}
