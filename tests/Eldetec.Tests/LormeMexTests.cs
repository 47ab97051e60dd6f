/*
 * Tests call the shared LormeMex singleton the way the app does, then check the results by reading
 * the backend's /Link list over plain HTTP with the configured API key. Because the singleton is
 * shared, the constructor resets its API key with no callback before each test, and L1 clears
 * OnDeferredLink when it finishes. Callback-based library calls are wrapped in
 * TaskCompletionSource with a 10-second timeout so each test can await them. Helpers build create
 * requests from the app config and find stored links by their long URL.
 */
using System.Net.Http.Json;
using Eldetec.Models.Configuration;
using LormeMex.Maui;

namespace Eldetec.Tests;

/// <summary>LormeMex.Maui's jobs L1–L5, called as the app calls them, against the shortener stand-in.</summary>
[Collection("App")]
public class LormeMexTests
{
    static LormeMex.Maui.LormeMex Library => LormeMex.Maui.LormeMex.Instance;

    readonly AppLinkConfig _config;
    readonly HttpClient _browser;

    public LormeMexTests(BackendFixture fixture)
    {
        _config = fixture.AppConfig.AppLinkConfig;
        // Redirects are not followed, so a GET of a short URL stops at the backend and never
        // reaches the long URL's host.
        _browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(fixture.BackendUrl) };
        // Passing a null callback clears any deferred-link callback a previous test set on the
        // singleton.
        Library.SetApiKey(_config.ApiKey, null, _config.ApiUrl);
    }

    [Fact]
    public async Task L1_SetApiKey_DeferredLinkOpenedBeforeInstall_ReachesCallbackAndOnDeferredLink()
    {
        var link = await NewLinkAsync("https://eldetec.example/Relationships/request?relationshipId=7");
        (await _browser.GetAsync(link.ShortUrl)).Dispose();

        Link raised = null;
        var found = new TaskCompletionSource<Link>();
        Library.OnDeferredLink = l => raised = l;
        try
        {
            // TrySetResult is used so that a second callback does not throw after the task has
            // completed.
            Library.SetApiKey(_config.ApiKey, l => found.TrySetResult(l), _config.ApiUrl);
            var deferred = await found.Task.WaitAsync(TimeSpan.FromSeconds(10));

            Assert.Equal((link.Id, link.LongUrl), (deferred.Id, deferred.LongUrl));
            Assert.Equal(link.LongUrl, raised?.LongUrl);
            Assert.Null(await Library.CheckForDeferredDeepLinkAsync()); // claimed by this install
        }
        finally
        {
            // The handler is cleared so later tests on the shared singleton do not write to this
            // test's local.
            Library.OnDeferredLink = null;
        }
    }

    [Fact]
    public async Task L2_HandleUniversalLink_GivesTheLink()
    {
        var link = await NewLinkAsync("https://eldetec.example/?code=SPRING");

        var (error, got) = await HandleUniversalLinkAsync(link.ShortUrl);

        Assert.Null(error);
        Assert.Equal((link.Id, link.LongUrl, link.ShortUrl), (got.Id, got.LongUrl, got.ShortUrl));
    }

    [Fact]
    public async Task L3_CreateLinkAsync_StoresTheLink()
    {
        var url = Unique("https://eldetec.example/share");

        Assert.NotNull(await Library.CreateLinkAsync(Request(url)));

        // The GUID query string makes the URL unique, so exactly one stored link should match.
        var stored = Assert.Single(await LinksAsync(), l => l.LongUrl == url);
        Assert.Equal((_config.AppId, "Eldetec"), (stored.AppId, stored.Title));
        Assert.StartsWith(_config.ApiUrl + "/s/", stored.ShortUrl);
    }

    [Fact]
    public async Task L4_UpdateLinkAsync_ChangesTheLongUrl()
    {
        var link = await NewLinkAsync("https://eldetec.example/before");
        var after = Unique("https://eldetec.example/after");

        await Library.UpdateLinkAsync(link.Id, Request(after));

        // The same short URL is resolved again, showing that the update kept the id and short URL
        // but replaced the long URL.
        var (_, got) = await HandleUniversalLinkAsync(link.ShortUrl);
        Assert.Equal(after, got.LongUrl);
    }

    [Fact]
    public async Task L5_DeleteLinkAsync_RemovesTheLink()
    {
        var link = await NewLinkAsync("https://eldetec.example/gone");

        await Library.DeleteLinkAsync(link.Id);

        Assert.DoesNotContain(await LinksAsync(), l => l.Id == link.Id);
        var (error, got) = await HandleUniversalLinkAsync(link.ShortUrl);
        Assert.Equal("Error retrieving deep link: NotFound", error?.Message);
        Assert.Null(got);
    }

    [Fact]
    public async Task Refusals_MissingAppId_LinkIdZero_UnknownLink()
    {
        var url = Unique("https://eldetec.example/refused");
        var noAppId = new CreateLinkRequest { FullUrl = url };

        Assert.Equal("App Id must be valid", (await Assert.ThrowsAsync<Exception>(() => Library.CreateLinkAsync(noAppId))).Message);
        // These messages are compared exactly: the update message ends with a period and the
        // create message does not.
        Assert.Equal("App Id must be valid.", (await Assert.ThrowsAsync<Exception>(() => Library.UpdateLinkAsync(1, noAppId))).Message);
        Assert.Equal("linkId must be valid.", (await Assert.ThrowsAsync<Exception>(() => Library.UpdateLinkAsync(0, Request(url)))).Message);
        Assert.Equal("linkId must be valid.", (await Assert.ThrowsAsync<Exception>(() => Library.DeleteLinkAsync(0))).Message);
        // int.MaxValue passes the id check but matches no link, so the failure comes from the
        // server side instead.
        Assert.Equal("There was a problem deleting the link", (await Assert.ThrowsAsync<Exception>(() => Library.DeleteLinkAsync(int.MaxValue))).Message);
        // None of the refused calls stored the URL.
        Assert.DoesNotContain(await LinksAsync(), l => l.LongUrl == url);
    }

    record StoredLink(int Id, int AppId, string LongUrl, string ShortUrl, string Title);

    /// <summary>
    /// The "N" format gives 32 hex digits without hyphens, appended as a query value.
    /// </summary>
    static string Unique(string url) => $"{url}?n={Guid.NewGuid():N}";

    CreateLinkRequest Request(string url) => new() { AppId = _config.AppId, FullUrl = url, Title = "Eldetec" };

    async Task<StoredLink> NewLinkAsync(string longUrl)
    {
        await Library.CreateLinkAsync(Request(longUrl));
        // Fixed URLs such as ".../gone" can match several stored links from earlier runs. Last
        // picks the final match in the list's order.
        return (await LinksAsync()).Last(l => l.LongUrl == longUrl);
    }

    async Task<List<StoredLink>> LinksAsync()
    {
        using var request = new HttpRequestMessage(HttpMethod.Get, "/Link");
        request.Headers.Add("X-API-KEY", _config.ApiKey);
        // The status code is not checked before the body is deserialized.
        return await (await _browser.SendAsync(request)).Content.ReadFromJsonAsync<List<StoredLink>>();
    }

    static async Task<(Exception, Link)> HandleUniversalLinkAsync(string url)
    {
        var finished = new TaskCompletionSource<(Exception, Link)>();
        Library.HandleUniversalLink(url, (error, link) => finished.TrySetResult((error, link)));
        return await finished.Task.WaitAsync(TimeSpan.FromSeconds(10));
    }
}
