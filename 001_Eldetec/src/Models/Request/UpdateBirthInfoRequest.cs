/*
 * Sends updated birth details with name, home town, astrology level and place id. The date is
 * required, while the time travels as text.
 */
using Eldetec.Utilities.Enums;

namespace Eldetec.Models.Request
{
    public class UpdateBirthInfoRequest
    {
        public string FirstName { get; set; }

        public DateTime BirthDate { get; set; }

        public string BirthPlace { get; set; }

        public string BirthTime { get; set; }

        public string HomeTown { get; set; }

        public AstrologyLevel AstrologyLevel { get; set; }

        public string PlaceId { get; set; }
    }
}
