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
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        var app = builder.Build();

        ShortenerRoutes.Map(app);

        return app;
    }
}
