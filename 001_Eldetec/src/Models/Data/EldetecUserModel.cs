/*
 * Stores a user's full profile: identity and contact fields, birth data with place coordinates and
 * time zone, astrology level, zodiac placements, chart, photos, notification settings, and
 * onboarding and sneak-peek flags.
 */
using Eldetec.Utilities.Enums;

namespace Eldetec.Models.Data
{
    public class EldetecUserModel
    {
        public string UserId { get; set; }

        public string Email { get; set; }

        public PronounType Pronoun { get; set; }

        public string PhoneNumber { get; set; }

        public string FirstName { get; set; }

        public string BirthPlace { get; set; }

        /// <summary>
        /// BirthDate is a nullable DateTime while BirthTime is kept as text, so the time is not
        /// parsed by this model.
        /// </summary>
        public DateTime? BirthDate { get; set; }

        public string BirthTime { get; set; }

        public string ProfilePicKey { get; set; }

        public string PreSignedImageUrl { get; set; }

        public DateTime CreatedDate { get; set; }

        public DateTime UpdatedDate { get; set; }

        public bool IsActive { get; set; }

        public string Bio { get; set; }

        public string HomeTown { get; set; }

        public string PlaceId { get; set; }

        public float BirthPlaceLatitude { get; set; }

        public float BirthPlaceLongitude { get; set; }

        public float BirthPlaceTimeZone { get; set; }

        public AstrologyLevel AstrologyLevel { get; set; }

        /// <summary>
        /// UserZodiac holds one Zodiac value per chart point, and Horoscope holds the chart's house
        /// and planet lists.
        /// </summary>
        public UserZodiacResponse UserZodiac { get; set; }

        public List<string> PhotoAlbum { get; set; }

        public UserZodiacCards UserZodiacCards { get; set; }

        public HoroscopeChart Horoscope { get; set; }
        
        public bool HasCompletedOnboarding {get; set;}
        
        public NotificationPreferencesModel NotificationPreferences { get; set; }
        
        public bool IsInSneakPeekMode { get; set; }
    }
}
