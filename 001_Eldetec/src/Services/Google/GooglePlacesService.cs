/*
 * Queries the Places autocomplete endpoint for place suggestions from free text, either
 * unrestricted or limited to city-level places. Both searches reject blank input with a
 * ValidationException. They then build a URL from the configured MapConfig base URL and API key,
 * send a GET through IApiService and unwrap the Data of the result. The two differ only in the
 * extra types filter.
 */
using System.Threading.Tasks;
using Eldetec.Models.Configuration;
using Eldetec.Models.Response;
using Eldetec.Services.Api;
using Eldetec.Utilities.Exceptions;
using Eldetec.Utilities.Extensions;
using Strings = Eldetec.Resources.Strings;

namespace Eldetec.Services.Google
{
    public class GooglePlacesService : IGooglePlacesService
    {
        private readonly IApiService _api;
        private readonly AppConfig _appConfig;

        public GooglePlacesService(IApiService api, AppConfig appConfig)
        {
            _api = api;
            _appConfig = appConfig;
        }

        public async Task<GooglePlaceAutoCompleteResponse?> SearchLocationByNameAsync(string searchText)
        {
            if (string.IsNullOrWhiteSpace(searchText))
            {
                throw new ValidationException(Strings.Strings.InvalidLocationMessage);
            }

            // BaseUrl is joined by plain string concatenation, so it must already end with '/' for
            // the relative path to form its own segment.
            var autocompleteUriBuilder = new UriBuilder(_appConfig.MapConfig.BaseUrl + "place/autocomplete/json");
            autocompleteUriBuilder.AppendQueryParameter("input", searchText);
            autocompleteUriBuilder.AppendQueryParameter("key", _appConfig.MapConfig.PlaceApiKey);

            var response = await _api.PrepareAndSendRequest<GooglePlaceAutoCompleteResponse>(HttpMethod.Get, new Uri(autocompleteUriBuilder.ToString()));

            // The result is never null: a missing response, or a response without Data, becomes an
            // empty response object, so callers see no suggestions rather than an error.
            return response?.Data ?? new GooglePlaceAutoCompleteResponse();
        }

        public async Task<GooglePlaceAutoCompleteResponse?> SearchCityAsync(string searchText)
        {
            if (string.IsNullOrWhiteSpace(searchText))
            {
                throw new ValidationException(Strings.Strings.InvalidLocationMessage);
            }

            var autocompleteUriBuilder = new UriBuilder(_appConfig.MapConfig.BaseUrl + "place/autocomplete/json");
            // A pipe-separated list of place types, sent as the single "types" value, that narrows
            // suggestions to towns, districts and similar areas.
            var cityFilter = "locality|sublocality|neighborhood|administrative_area_level_3";

            autocompleteUriBuilder.AppendQueryParameter("input", searchText);
            autocompleteUriBuilder.AppendQueryParameter("types", cityFilter);
            autocompleteUriBuilder.AppendQueryParameter("key", _appConfig.MapConfig.PlaceApiKey);

            // The request is the same as in SearchLocationByNameAsync apart from the added types
            // parameter.
            var response = await _api.PrepareAndSendRequest<GooglePlaceAutoCompleteResponse>(HttpMethod.Get, new Uri(autocompleteUriBuilder.ToString()));

            return response?.Data ?? new GooglePlaceAutoCompleteResponse();
        }
    }
}
