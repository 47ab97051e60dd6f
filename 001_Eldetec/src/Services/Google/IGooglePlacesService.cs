/*
 * Declares two text searches that return Google Places autocomplete results: one by location name
 * and one for cities.
 */
using Eldetec.Models.Response;
using System.Threading.Tasks;

namespace Eldetec.Services.Google
{
    public interface IGooglePlacesService
    {
        Task<GooglePlaceAutoCompleteResponse> SearchLocationByNameAsync(string searchText);

        Task<GooglePlaceAutoCompleteResponse> SearchCityAsync(string searchText);
    }
}
