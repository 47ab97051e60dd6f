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
    int _inFlight;
    long _lastServed;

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

    /// <summary>Changes the backend's data while holding <c>Store.Gate</c>.</summary>
    public Task WithStoreAsync(Action<Backend.Store> change) => FromStoreAsync(store => { change(store); return true; });

    /// <summary>Reads the backend's data while holding <c>Store.Gate</c>.</summary>
    public async Task<T> FromStoreAsync<T>(Func<Backend.Store, T> read)
    {
        await Store.Gate.WaitAsync();
        try { return read(Store); }
        finally { Store.Gate.Release(); }
    }

    public string DataRoot { get; } = Path.Combine(Path.GetTempPath(), "eldetec-tests", Guid.NewGuid().ToString("N"));

    public async Task InitializeAsync()
    {
        _backend = Backend.BackendServer.Build(new[] { "--urls", BackendUrl });
        _backend.Use(async (context, next) =>
        {
            Interlocked.Increment(ref _inFlight);
            try { await next(); }
            finally { Interlocked.Exchange(ref _lastServed, Environment.TickCount64); Interlocked.Decrement(ref _inFlight); }
        });
        await _backend.StartAsync();
        HeadlessDevice.Install(DataRoot);
    }

    /// <summary>
    /// Waits until the backend has served nothing for a moment, so that work a stopped app left
    /// running (a page still loading) has ended before the next app starts on the same process.
    /// </summary>
    public async Task QuietAsync()
    {
        var end = Environment.TickCount64 + 5000;
        while (Environment.TickCount64 < end &&
               (Volatile.Read(ref _inFlight) > 0 || Environment.TickCount64 - Interlocked.Read(ref _lastServed) < 300))
            await Task.Delay(50);
    }

    public async Task DisposeAsync()
    {
        await _backend.DisposeAsync();
        try { Directory.Delete(DataRoot, true); } catch (IOException) { }
    }
}
