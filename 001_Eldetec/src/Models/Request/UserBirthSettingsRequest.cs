/*
 * Sends the birth date, an optional time of day, and the birth place with its id.
 */
namespace Eldetec.Models.Request
{
    public class UserBirthSettingsRequest
    {
        public DateTime BirthDate { get; set; }

        public TimeSpan? BirthTime { get; set; }

        public string BirthPlace { get; set; }

        public string BirthPlaceId { get; set; }
    }
}
