/*
 * Wraps the account endpoints of the backend: login, sign-up, password change, forgot-password and
 * reset-password. Each method builds a URL from the configured base address and sends one POST
 * through the API service. It then unwraps the response's Data, falling back to an empty object,
 * false or null when nothing comes back. Only a login that returns an access token touches shared
 * state: the response is stamped, stored in the cache under "AccessToken", and the user is logged
 * in to OneSignal.
 */
using System.Net.Http;
using Eldetec.Models.Configuration;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using Eldetec.Services.Api;
using Eldetec.Services.Cache;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Extensions;

namespace Eldetec.Services.Authentication;

public class AuthenticationService : IAuthenticationService
{
    #region Fields
    
    private readonly AppConfig _appConfig;
    private readonly IApiService _api;
    private readonly ICacheService _cache;
    
    #endregion
    
    #region Constructor
    
    public AuthenticationService(
        AppConfig appConfig,
        IApiService api,
        ICacheService cache)
    {
        _appConfig = appConfig;
        _api = api;
        _cache = cache;
    }
    
    #endregion
    
    #region Methods
    
    public async Task<UserLoginResponse> LoginAsync(string email, string password)
    {
        // The token endpoint sits outside the api/ path, so every "api/" in the base URL is
        // removed; a base ending in host/api/ becomes host/ before connect/token is appended.
        var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl.Replace("api/", string.Empty));
        builder.AppendUrlSegment("connect/token");
        // Fields of an OAuth 2.0 resource-owner password grant; nameof(password) yields the key
        // "password", and the offline_access scope asks the server for a refresh token too.
        var requestBody = new List<KeyValuePair<string, string>>
        {
            new("username", email),
            new(nameof(password), password),
            new("client_id", _appConfig.ApiConfig.ClientId),
            new("client_secret", _appConfig.ApiConfig.SecretClientId),
            new("grant_type", "password"),
            new("scope", "eldetec offline_access"),
        };
        var response = await _api.PrepareAndSendRequest<UserLoginResponse>(HttpMethod.Post, new Uri(builder.ToString()), null, false, 
            false, requestBody);
        // Callers always get an object rather than null; a login counts as successful only when
        // AccessToken is non-empty.
        var data = response?.Data ?? new UserLoginResponse();
        if (!string.IsNullOrEmpty(data.AccessToken))
        {
            data.Username = email;
            data.Password = password;
            // Stamped with local time just before the object is written to the cache.
            data.TokenAquiredDate = DateTime.Now;
            await _cache.InsertObjectAsync("AccessToken", data);
            try
            {
                // OneSignal receives the email and its SHA-256 hash; any exception is swallowed so
                // a push-registration problem cannot fail a login that already succeeded.
                OneSignalSDK.DotNet.OneSignal.Login(email, email.ToSha256Hash());
            }
            catch (Exception)
            {
                // Intetionally Left Empty.
            }
        }

        return data;
    }
    
    public async Task<RegisterUserResponse> SignUpAsync(SignUpRequest signUpRequest)
    {
        var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        builder.AppendUrlSegment("register");
        var response = await _api.PrepareAndSendRequest<RegisterUserResponse>(HttpMethod.Post, new Uri(builder.ToString()),
            signUpRequest, true, true);
        return response?.Data ?? new RegisterUserResponse();
    }
    
    public async Task<bool> ChangePasswordAsync(ChangePassworRequest changePassword)
    {
        var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        builder.AppendUrlSegment("password");
        builder.AppendUrlSegment("changepassword");
        var response = await _api.PrepareAndSendRequest<RegisterUserResponse>(HttpMethod.Post, new Uri(builder.ToString()),
            changePassword, true, false);
        // Reuses RegisterUserResponse to read Succeeded; a missing response or missing data counts
        // as failure.
        return response?.Data?.Succeeded ?? false;
    }
    
    public async Task<bool> ForgotPasswordAsync(string email)
    {
        var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        builder.AppendUrlSegment("user/forgotpassword");
        builder.AppendQueryParameter(nameof(email), email);
        // Only the method and URI are passed here, so the email travels solely as a query
        // parameter.
        var response = await _api.PrepareAndSendRequest<SuccessResponse>(HttpMethod.Post, new Uri(builder.ToString()));
        return response?.Data?.IsSuccess ?? false;
    }
    
    public async Task<SuccessResponse?> ResetPasswordAsync(ForgotPasswordRequest request)
    {
        var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);
        builder.AppendUrlSegment("user/resetpassword");
        var response = await _api.PrepareAndSendRequest<SuccessResponse>(HttpMethod.Post, new Uri(builder.ToString()), request);
        // Unlike the other methods, this returns null rather than an empty object when no data
        // comes back.
        return response?.Data;
    }
    
    #endregion
}
