/*
 * Fetches the app announcement list from the REST API. It builds the endpoint from the configured
 * base URL and sends the request through IApiService.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eldetec.Models.Configuration;
using Eldetec.Models.Response;
using Eldetec.Services.Api;
using Eldetec.Utilities.Extensions;

namespace Eldetec.Services.App;

public class AppService : IAppService
{
	private readonly AppConfig _appConfig;
	private readonly IApiService _api;

	public AppService(AppConfig appConfig, IApiService api)
	{
		_appConfig = appConfig;
		_api = api;
	}

	public async Task<List<AnnouncementResponse>> GetAnnouncements()
	{
		var builder = new UriBuilder(_appConfig.ApiConfig.BaseUrl);

		builder.AppendUrlSegment("app/announcements");

		// With addAuthHeader false, PrepareAndSendRequest skips both the token refresh and the
		// Bearer header.
		var response = await _api.PrepareAndSendRequest<List<AnnouncementResponse>>(System.Net.Http.HttpMethod.Get, new Uri(builder.ToString()), addAuthHeader: false);

		// A null response or null Data gives an empty list, so callers never receive null.
		return response?.Data ?? new List<AnnouncementResponse>();
	}
}
