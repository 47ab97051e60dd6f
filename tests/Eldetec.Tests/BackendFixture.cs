using System.Reflection;
using Eldetec.Models.Configuration;
using HeadlessHost;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;

namespace Eldetec.Tests;

[CollectionDefinition("App")]
public class AppCollection : ICollectionFixture<BackendFixture>
{
}

/// <summary>
/// Once per test run: starts the backend stand-in in-process at the address the app's embedded
/// appsettings names, and boots the headless device on a fresh data folder.
/// </summary>
public sealed class BackendFixture : IAsyncLifetime
{
    WebApplication _backend;

    public BackendFixture()
    {
        // As the app's ConfigureAppSettings reads it.
        using var settings = Assembly.Load("Eldetec").GetManifestResourceStream("Eldetec.appsettings.json");
        AppConfig = new ConfigurationBuilder().AddJsonStream(settings!).Build().GetRequiredSection("AppConfig").Get<AppConfig>()!;
        BackendUrl = new Uri(AppConfig.AppLinkConfig.ApiUrl).GetLeftPart(UriPartial.Authority);
    }

    public AppConfig AppConfig { get; }

    /// <summary>The backend's address, e.g. http://127.0.0.1:5080.</summary>
    public string BackendUrl { get; }

    /// <summary>The backend's data: users, tokens, codes; a test changes it while holding <c>Store.Gate</c>.</summary>
    public Backend.Store Store => (Backend.Store)_backend.Services.GetService(typeof(Backend.Store));

    public string DataRoot { get; } = Path.Combine(Path.GetTempPath(), "eldetec-tests", Guid.NewGuid().ToString("N"));

    public async Task InitializeAsync()
    {
        _backend = Backend.BackendServer.Build(new[] { "--urls", BackendUrl });
        await _backend.StartAsync();
        HeadlessDevice.Install(DataRoot);
    }

    public async Task DisposeAsync()
    {
        await _backend.DisposeAsync();
        try { Directory.Delete(DataRoot, true); } catch (IOException) { }
    }
}
