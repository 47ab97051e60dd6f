using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Eldetec.Models.Configuration;
using Eldetec.Models.Response;
using Eldetec.Services.Cache;
using Eldetec.Utilities.Exceptions;
using Eldetec.Utilities.Extensions;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;

namespace Eldetec.Services.Api;

public class ApiService : IApiService
{
	private readonly HttpClient _client;
	private readonly AppConfig _appConfig;
	private readonly ICacheService _cache;

	public ApiService(AppConfig appConfig, ICacheService cache)
	{
		_appConfig = appConfig;
		_cache = cache;
		// One client is shared by every request; its default Authorization header persists across
		// calls once set.
		_client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
	}

	private async Task EnsureRequestHeaders()
	{
		// The login response, including username, password and refresh token, is cached under the
		// "AccessToken" key.
		var userData = await _cache.GetObjectAsync<UserLoginResponse>("AccessToken");

		if (!string.IsNullOrEmpty(userData?.AccessToken))
		{
			// The header is left unchanged when no token is cached, so a token set by an earlier
			// call stays on the client.
			_client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", userData.AccessToken);
		}
	}

	/*
		* Prepare and send an request
		* @param addAuthHeader  is true for adding the Authorization Bearer header if also such is present in cache
		* @param headers  is for sending a form url encoded body with the request
		* @param token  is for cancelling a running request
		* @param addPasswordGrant  is for adding the password grant to the request
	*/
	public Task<BaseResponse<T>> PrepareAndSendRequest<T>(HttpMethod httpMethod, Uri uri, object requestBody = null, bool addAuthHeader = true, bool addPasswordGrant = false, List<KeyValuePair<string, string>> headers = null, bool isFormUrlEncoded = false, CancellationToken token = default)
	{
		// The whole build-and-send step runs inside the retry wrapper so a 401 rebuilds a fresh
		// message instead of reusing a disposed one.
		return RetryRequestAsync<T>(async () =>
		{
			if (Connectivity.NetworkAccess != NetworkAccess.Internet) throw new NetworkException();

			//Before start preparing the request we must refresh the expired token
			if (addAuthHeader) await RefreshTokenAsync();

			using var message = new HttpRequestMessage(httpMethod, uri);

			//The default headers always must be added
			DefaultHeaders(message);

			//Certain requests needs information about wether the grant_type is password
			if (addPasswordGrant) message.Headers.Add("grant_type", "password");

			//This is for the all the calls that needs a body
			if (requestBody != null)
			{
				var json = Newtonsoft.Json.JsonConvert.SerializeObject(requestBody);
				var content = new StringContent(json, Encoding.UTF8, "application/json");
				message.Content = content;
			}

			//Some requests needs an api based autherization, other aren't
			if (addAuthHeader) await EnsureRequestHeaders();

			//Some calls from the Rest Api needs Custom form based body
			if (headers != null) message.Content = new FormUrlEncodedContent(headers);

			return await _client.RequestAsync<T>(message, token);
		});
	}

	//Refresh the expired token and retry if an unauthorized response is received
	private async Task<BaseResponse<T>> RetryRequestAsync<T>(Func<Task<BaseResponse<T>>> func)
	{
		// Only one retry is made; a second UnauthorizedExeption propagates to the caller.
		try
		{
			return await func?.Invoke();
		}
		catch (Exception ex)
		{
			if (ex is UnauthorizedExeption)
			{
				var userData = await _cache.GetObjectAsync<UserLoginResponse>("AccessToken");

				if (userData == null)
				{
					throw;
				}

				// Backdating the acquire time by ExpiresIn plus 60 seconds forces the cached token
				// to count as expired, e.g. ExpiresIn 3600 sets it 3660 seconds ago, so the retry
				// triggers RefreshTokenAsync.
				userData.TokenAquiredDate = DateTime.Now.AddSeconds(-(userData.ExpiresIn + 60));
				await _cache.InsertObjectAsync("AccessToken", userData);

				return await func?.Invoke();
			}

			throw;
		}
	}

	private async Task RefreshTokenAsync()
	{
		var userLoginData = await _cache.GetObjectAsync<UserLoginResponse>("AccessToken");

		// No refresh is attempted unless every credential is cached and the token has expired.
		if (userLoginData == null || string.IsNullOrEmpty(userLoginData.AccessToken) || string.IsNullOrEmpty(userLoginData.RefreshToken) || string.IsNullOrEmpty(userLoginData.Username) || string.IsNullOrEmpty(userLoginData.Password) || userLoginData.ExpireTime >= DateTime.Now) return;

		try
		{
			await GetNewTokenAsync(userLoginData.Username, userLoginData.Password, userLoginData.RefreshToken);
		}
		catch
		{
			// When the refresh-token grant throws, the stored username and password are used for a
			// password grant instead.
			await GetNewTokenAsync(userLoginData.Username, userLoginData.Password);
		}

	}

	private async Task GetNewTokenAsync(string username, string password, string refreshToken = null)
	{
		// The token endpoint lives at the server root, so the "api/" segment is stripped from the
		// base URL.
		var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl.Replace("api/", string.Empty));
		builder.AppendUrlSegment("connect/token");

		var headers = new List<KeyValuePair<string, string>>{
			new KeyValuePair<string, string>("client_id", _appConfig.ApiConfig.ClientId),
			new KeyValuePair<string, string>("client_secret", _appConfig.ApiConfig.SecretClientId),
			new KeyValuePair<string, string>("scope", "eldetec offline_access")
		};

		//Adding grant type depending on the refresh token existence
		if (string.IsNullOrEmpty(refreshToken))
		{
			headers.Add(new KeyValuePair<string, string>("grant_type", "password"));
			headers.Add(new KeyValuePair<string, string>("username", username));
			headers.Add(new KeyValuePair<string, string>("password", password));
		}
		else
		{
			headers.Add(new KeyValuePair<string, string>("grant_type", "refresh_token"));
			headers.Add(new KeyValuePair<string, string>("refresh_token", refreshToken));
		}

		using (var message = new HttpRequestMessage(HttpMethod.Post, new Uri(builder.ToString())))
		{
			DefaultHeaders(message);
			message.Content = new FormUrlEncodedContent(headers);

			var response = (await _client.RequestAsync<UserLoginResponse>(message, CancellationToken.None))?.Data ?? new UserLoginResponse();

			// A failed or empty token response leaves the old cache entry untouched.
			if (!string.IsNullOrEmpty(response.AccessToken))
			{
				response.Username = username;
				response.Password = password;
				response.TokenAquiredDate = DateTime.Now;
				await _cache.InsertObjectAsync("AccessToken", response);
			}
		}
	}

	private void DefaultHeaders(HttpRequestMessage message)
	{
		message.Headers.Add("AppVersion", AppInfo.VersionString);
		message.Headers.Add("DeviceOS", DeviceInfo.Platform.ToString());
		message.Headers.Add("DeviceModel", DeviceInfo.Model);
		message.Headers.Add("DeviceVersion", DeviceInfo.VersionString);
		// Month-first format with the UTC offset, e.g. "03/07/2024 14:05:09 +02:00".
		message.Headers.Add("DeviceTime", DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss zzz"));
		message.Headers.Add("DeviceTimezone", TimeZoneInfo.Local.IsDaylightSavingTime(DateTime.Now)
				? TimeZoneInfo.Local.DaylightName
				: TimeZoneInfo.Local.StandardName);
	}
}
