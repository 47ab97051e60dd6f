// Stands in for the LormeMex link shortener.
using System.Text.Json;

namespace Backend;

/// <summary>
/// Stores links with ids and serves each short URL under this server's own address (/s/{code});
/// opening one redirects to its long URL and remembers the opener's address, so that an install
/// asking from that address (checkdeferred) gets the link once. Every route except opening a short
/// URL needs an X-API-KEY listed in the settings under Shortener:ApiKeys.
/// </summary>
public static class ShortenerRoutes
{
    /// <summary>The library reads and writes JSON with the web defaults (camelCase).</summary>
    static readonly JsonSerializerOptions Web = new(JsonSerializerDefaults.Web);

    public static void Map(WebApplication app)
    {
        var keys = app.Configuration.GetSection("Shortener:ApiKeys").Get<string[]>() ?? [];
        var links = new Dictionary<int, ShortLink>();
        var opens = new List<Open>();
        var nextId = 0;

        app.MapGet("/s/{code}", (string code, HttpContext http) =>
        {
            lock (links)
            {
                var link = links.Values.FirstOrDefault(l => l.Code == code);
                if (link == null)
                    return Results.NotFound();
                opens.Add(new Open(link.Id, Caller(http)));
                return Results.Redirect(link.LongUrl);
            }
        });

        var api = app.MapGroup("").AddEndpointFilter(async (context, next) =>
            keys.Contains(context.HttpContext.Request.Headers["X-API-KEY"].ToString())
                ? await next(context)
                : Results.Unauthorized());

        api.MapGet("/s/{code}/GetLink", (string code) =>
        {
            lock (links)
                return links.Values.FirstOrDefault(l => l.Code == code) is { } link ? Results.Json(link, Web) : Results.NotFound();
        });

        api.MapGet("/Link", () =>
        {
            lock (links)
                return Results.Json(links.Values.ToList(), Web);
        });

        // The fingerprint in the body is not needed: the caller's address finds the opened link.
        api.MapPost("/Link/checkdeferred", (HttpContext http) =>
        {
            lock (links)
            {
                var open = opens.LastOrDefault(o => !o.Claimed && o.Address == Caller(http) && links.ContainsKey(o.LinkId));
                if (open == null)
                    return Results.NoContent();
                open.Claimed = true;
                return Results.Json(links[open.LinkId], Web);
            }
        });

        api.MapPost("/Link", (LinkRequest request, HttpContext http) =>
        {
            if (request.AppId is null or 0 || string.IsNullOrEmpty(request.FullUrl))
                return Results.BadRequest("AppId and FullUrl are required.");
            lock (links)
            {
                var code = NewCode(links.Values);
                var link = new ShortLink { Id = ++nextId, Code = code, ShortUrl = $"{http.Request.Scheme}://{http.Request.Host}/s/{code}" };
                links[link.Id] = link.Apply(request);
                return Results.Json(link, Web);
            }
        });

        api.MapPut("/Link/{id:int}", (int id, LinkRequest request) =>
        {
            if (request.AppId is null or 0 || string.IsNullOrEmpty(request.FullUrl))
                return Results.BadRequest("AppId and FullUrl are required.");
            lock (links)
                return links.TryGetValue(id, out var link) ? Results.Json(link.Apply(request), Web) : Results.NotFound();
        });

        api.MapDelete("/Link/{id:int}", (int id) =>
        {
            lock (links)
                return links.Remove(id) ? Results.NoContent() : Results.NotFound();
        });
    }

    static string Caller(HttpContext http) => http.Connection.RemoteIpAddress?.MapToIPv4().ToString() ?? "";

    static string NewCode(IEnumerable<ShortLink> existing)
    {
        const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
        string code;
        do
            code = string.Concat(Enumerable.Range(0, 6).Select(_ => chars[Random.Shared.Next(chars.Length)]));
        while (existing.Any(l => l.Code == code));
        return code;
    }

    /// <summary>The library's CreateLinkRequest.</summary>
    public record LinkRequest(int? AppId, string? FullUrl, string? Title, string? Description, string? ImageUrl, string? FallbackUrl, bool GeneratePreview);

    /// <summary>A stored link; as JSON it is the library's Link (id, longUrl, shortUrl) and more.</summary>
    public class ShortLink
    {
        public int Id { get; init; }
        public int AppId { get; set; }
        public string LongUrl { get; set; } = "";
        public string ShortUrl { get; init; } = "";
        public string? Title { get; set; }
        public string? Description { get; set; }
        public string? ImageUrl { get; set; }
        public string? FallbackUrl { get; set; }
        public bool GeneratePreview { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public string Code { get; init; } = "";

        public ShortLink Apply(LinkRequest request)
        {
            (AppId, LongUrl, Title, Description, ImageUrl, FallbackUrl, GeneratePreview) = (request.AppId!.Value, request.FullUrl!,
                request.Title, request.Description, request.ImageUrl, request.FallbackUrl, request.GeneratePreview);
            return this;
        }
    }

    record Open(int LinkId, string Address)
    {
        public bool Claimed { get; set; }
    }
}
