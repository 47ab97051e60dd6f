/*
 * Wraps the user-profile endpoints of the backend API. Each method builds a URL from
 * ApiConfig.BaseUrl plus path segments and query parameters and sends it through
 * IApiService.PrepareAndSendRequest, with a request body only for the birth-info, personal-info
 * and notification-preference updates. It returns the response's Data, which is null when the
 * response itself is null. GetTargetAppVersion is the only call made without the auth header, and
 * CheckForAppVersion builds on it to compare the installed version with the server's.
 */
using Eldetec.Models.Configuration;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Services.Api;
using Eldetec.Utilities.Extensions;

namespace Eldetec.Services.Profile;

public class ProfileService(
    IApiService api,
    AppConfig appConfig) : IProfileService
{
    private readonly AppConfig _appConfig = appConfig;
    private readonly IApiService _api = api;

    /// <summary>
    /// "user/self" is passed as one segment containing the slash; the same path is read with GET
    /// here and written with POST in UpdatePersonalInfoAsync.
    /// </summary>
    public async Task<EldetecUserModel?> GetUserProfileAsync()
    {
        var url = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        url.AppendUrlSegment("user/self");
        var response = await _api.PrepareAndSendRequest<EldetecUserModel?>(
            HttpMethod.Get, new Uri(url.ToString()), null);

        return response?.Data;
    }

    public async Task<EldetecUserModel?> UpdateBirthRegistrationInfoAsync(UpdateBirthInfoRequest request)
    {
        var url = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        url.AppendUrlSegment("user");
        url.AppendUrlSegment("birthinfo");
        var response = await _api.PrepareAndSendRequest<EldetecUserModel?>(
            HttpMethod.Post,
            new Uri(url.ToString()),
            request);

        return response?.Data;
    }

    public async Task<EldetecUserModel?> UpdateProfilePhotoAsync(string profilePicKey)
    {
        var url = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        url.AppendUrlSegment("user");
        url.AppendUrlSegment("photo");
        url.AppendUrlSegment("update");
        // The photo key travels as a query parameter and the body is null; update and remove
        // differ only in the last path segment.
        url.AppendQueryParameter("profilePicKey", profilePicKey);
        var response = await _api.PrepareAndSendRequest<EldetecUserModel?>(
            HttpMethod.Post,
            new Uri(url.ToString()),
            null);

        return response?.Data;
    }

    public async Task<EldetecUserModel?> RemoveProfilePhotoAsync(string profilePicKey)
    {
        var url = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        url.AppendUrlSegment("user");
        url.AppendUrlSegment("photo");
        url.AppendUrlSegment("remove");
        url.AppendQueryParameter("profilePicKey", profilePicKey);
        var response = await _api.PrepareAndSendRequest<EldetecUserModel?>(
            HttpMethod.Post,
            new Uri(url.ToString()),
            null);

        return response?.Data;
    }

    public async Task ResetBirthTimeAsync(bool keepSunArcheType)
    {
        var url = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        url.AppendUrlSegment("user");
        url.AppendUrlSegment("birthtimereset");
        // bool.ToString produces "True" or "False" for the query value.
        url.AppendQueryParameter("keepSunArcheType", keepSunArcheType.ToString());

        // The response type is object and the result is discarded, so callers learn only whether
        // the request completed or threw.
        await _api.PrepareAndSendRequest<object>(HttpMethod.Post, new Uri(url.ToString()), null);
    }

    public async Task UpdateBirthTimeAsync(TimeSpan birthTime, bool keepSunArcheType)
    {
        var url = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        url.AppendUrlSegment("user");
        url.AppendUrlSegment("birthtime");
        // TimeSpan.ToString uses the constant format, e.g. 7 h 30 min becomes "07:30:00", while a
        // value of a day or more gains a day part such as "1.02:00:00".
        url.AppendQueryParameter("birthTime", birthTime.ToString());
        url.AppendQueryParameter("keepSunArcheType", keepSunArcheType.ToString());

        await _api.PrepareAndSendRequest<object>(HttpMethod.Post, new Uri(url.ToString()), null);
    }

    /// <summary>
    /// The task from the API call is returned directly instead of awaited; the email goes in the
    /// query of a DELETE with no body.
    /// </summary>
    public Task DeleteAccountAsync(string email)
    {
        var url = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        url.AppendUrlSegment("user");
        url.AppendQueryParameter("email", email);

        return _api.PrepareAndSendRequest<object>(
            HttpMethod.Delete, 
            new Uri(url.ToString()), 
            null);
    }

    public async Task<string?> GetTargetAppVersion()
    {
        var url = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        url.AppendUrlSegment("user");
        url.AppendUrlSegment("version");

        // addAuthHeader: false sends this request without the authorization header.
        var response = await _api.PrepareAndSendRequest<string>(
            HttpMethod.Get, 
            new Uri(url.ToString()), 
            null,
            addAuthHeader: false);

        return response?.Data;
    }

    /// <summary>
    /// Returns a negative number when the installed version is older than the server's, zero when
    /// equal and positive when newer. Version compares component by component, so "1.2" against
    /// "1.10" is negative (2 &lt; 10), and "1.2" against "1.2.0" is also negative because a missing
    /// build part counts lower than 0. A null or unparsable server string makes the Version
    /// constructor throw; the ! operators only silence compiler warnings.
    /// </summary>
    public async Task<int> CheckForAppVersion()
    {
        var localVersion = Microsoft.Maui.ApplicationModel.VersionTracking.CurrentVersion;
        var serverVersion = await GetTargetAppVersion();
        return new Version(localVersion!).CompareTo(new Version(serverVersion!));
    }

    public async Task<EldetecUserModel?> UpdateNotificationPreferencesAsync(NotificationPreferencesModel model)
    {
        var url = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        url.AppendUrlSegment("user/notification/preferences");
        var response = await _api.PrepareAndSendRequest<EldetecUserModel?>(
            HttpMethod.Post,
            new Uri(url.ToString()),
            model);

        return response?.Data;
    }

    public async Task<List<MyChartContent>> GetMyChartContentsAsync()
    {
        var url = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        url.AppendUrlSegment("user/mychart");
        var response = await _api.PrepareAndSendRequest<List<MyChartContent>>(
            HttpMethod.Get,
            new Uri(url.ToString()),
            null);

        // Falls back to an empty list, so callers never receive null from this method.
        return response?.Data ?? [];
    }

    public async Task<WheelChartContent?> GetWheelChartAsync()
    {
        var url = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        url.AppendUrlSegment("user/wheelchart");
        var response = await _api.PrepareAndSendRequest<WheelChartContent?>(
            HttpMethod.Get,
            new Uri(url.ToString()),
            null);

        return response?.Data;
    }

    /// <summary>
    /// Posts to the same "user/self" path that GetUserProfileAsync reads, returning the updated
    /// user model or null.
    /// </summary>
    public async Task<EldetecUserModel?> UpdatePersonalInfoAsync(UpdatePersonalInfoRequest request)
    {
        var url = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        url.AppendUrlSegment("user/self");
        var response = await _api.PrepareAndSendRequest<EldetecUserModel?>(
            HttpMethod.Post,
            new Uri(url.ToString()),
            request);

        return response?.Data;
    }
}
