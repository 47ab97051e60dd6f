// Stand-in for every server the app and LormeMex.Maui call: builds the web app and maps the route groups.
using System.Globalization;

namespace Backend;

/// <summary>
/// Stand-in for the servers the code calls: the LormeMex shortener, the Eldetec API, Google Places
/// autocomplete and the presigned-URL upload target. It keeps everything in memory and listens on
/// the loopback address given with --urls. Tests build it in-process the same way.
/// </summary>
public static class BackendServer
{
    public static WebApplication Build(string[] args)
    {
        // Settings come from the appsettings.json beside the assembly, also when a test hosts it.
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.ClearProviders();
        // PascalCase as the app's Newtonsoft models read it; explicit names where the models say so.
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        builder.Services.AddSingleton<Store>();
        var app = builder.Build();

        app.Use(async (context, next) =>
        {
            await next();
            Console.WriteLine($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString} -> {context.Response.StatusCode}");
        });

        ShortenerRoutes.Map(app);

        var api = app.MapGroup("/api").AddEndpointFilter(Serialized);
        var authorized = api.MapGroup("").AddEndpointFilter(Authorized);
        AccountRoutes.Map(app.MapGroup("").AddEndpointFilter(Serialized), api, authorized);
        SmsRoutes.Map(authorized);
        UploadRoutes.Map(app.MapGroup("/uploads").AddEndpointFilter(Serialized), authorized);
        SubscriptionRoutes.Map(authorized);
        AstrologyRoutes.Map(authorized);
        ConnectionRoutes.Map(authorized);
        PlacesRoutes.Map(app);

        return app;
    }

    /// <summary>One request at a time touches the store.</summary>
    static async ValueTask<object?> Serialized(EndpointFilterInvocationContext context, EndpointFilterDelegate next)
    {
        var store = context.HttpContext.RequestServices.GetRequiredService<Store>();
        await store.Gate.WaitAsync();
        try { return await next(context); }
        finally { store.Gate.Release(); }
    }

    static async ValueTask<object?> Authorized(EndpointFilterInvocationContext context, EndpointFilterDelegate next)
    {
        var store = context.HttpContext.RequestServices.GetRequiredService<Store>();
        var user = store.UserForToken(context.HttpContext.Request.Headers.Authorization);
        if (user == null)
            return Results.Json(new { message = "Unauthorized." }, statusCode: 401);
        context.HttpContext.Items[nameof(User)] = user;
        return await next(context);
    }

    /// <summary>The signed-in user of an authorized route.</summary>
    public static User Me(this HttpContext context) => (User)context.Items[nameof(User)]!;

    /// <summary>An error the app's transport shows: it reads "message".</summary>
    public static IResult Error(string message, int status = 400) => Results.Json(new { message }, statusCode: status);

    /// <summary>Dates come as the device's DateTime.ToString(); none means now.</summary>
    public static DateTime ParseDate(string? text) =>
        DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ||
        DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out d)
            ? d : DateTime.UtcNow;
}
