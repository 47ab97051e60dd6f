// Stand-in for the Eldetec API's chart, transit and daily-weather routes; the content comes from
// Astro, built from the signed-in user's birth data and the date asked for.
namespace Backend;

public static class AstrologyRoutes
{
    public static void Map(RouteGroupBuilder authorized)
    {
        authorized.MapGet("user/mychart", (HttpContext http) => With(http, n => n.MyChart()));
        authorized.MapGet("user/wheelchart", (HttpContext http) => With(http, n => n.Wheel()));
        authorized.MapGet("Transits", (string? transitDate, HttpContext http) => With(http, n => n.Transits(BackendServer.ParseDate(transitDate))));
        authorized.MapGet("Transits/reminders", (string? transitDate, HttpContext http) => With(http, n => n.Reminders(BackendServer.ParseDate(transitDate))));
        authorized.MapGet("Transits/notifications/reminders", (HttpContext http) => With(http, n => n.UpcomingReminders(DateTime.UtcNow)));
        authorized.MapPost("Transits/relatedReminders", (string? natalPlanet, string? transitingPlanet, HttpContext http) =>
            With(http, n => n.RelatedReminders(DateTime.UtcNow, natalPlanet, transitingPlanet)));
        authorized.MapGet("Transits/natal", (HttpContext http) => With(http, n => n.NatalAspects()));

        authorized.MapGet("weather/daily", (string? date, HttpContext http) => With(http, n => n.Daily(BackendServer.ParseDate(date))));
        authorized.MapGet("weather/current/selfcare", (string? date, HttpContext http) => With(http, n => n.SelfCareSection(BackendServer.ParseDate(date))));
        authorized.MapGet("weather/current/mood", (string? date, HttpContext http) => With(http, n => n.MoodSection(BackendServer.ParseDate(date), false)));
        authorized.MapGet("weather/current/sky", (string? date, HttpContext http) => With(http, n => n.SkySection(BackendServer.ParseDate(date))));
        authorized.MapGet("weather/notifications/selfcare", (HttpContext http) => With(http, n => n.SelfCareNotifications(DateTime.UtcNow)));
        authorized.MapGet("weather/notifications/mood", (HttpContext http) => With(http, n => n.MoodNotifications(DateTime.UtcNow)));
        authorized.MapGet("weather/notifications/moonphase", (HttpContext http) => With(http, n => n.PhaseNotifications(DateTime.UtcNow)));
    }

    static IResult With(HttpContext http, Func<Astro.Natal, object> content) =>
        Astro.NatalOf(http.Me().BirthDate, http.Me().BirthTime) is { } natal
            ? Results.Json(content(natal))
            : BackendServer.Error("Add your birth data first.");
}
