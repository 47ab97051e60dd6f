/*
 * Caches the birth details entered during registration as raw text, together with the place
 * prediction the user selected.
 */
using Eldetec.Models.Response;

namespace Eldetec.Models.Data
{
    public class CachedBirthRegistrationInfo
    {
        public string BirthTime { get; set; }
        public string FirstName { get; set; }
        public string BirthDate { get; set; }
        public string BirthPlace { get; set; }
        public GooglePlaceAutoCompletePredictionResponse SelectedBirthPlaceInfo { get; set; }
    }
}
