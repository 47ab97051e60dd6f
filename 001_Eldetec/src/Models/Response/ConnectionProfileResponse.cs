/*
 * Extends the connection record with gender, birthplace coordinates and time zone, and a
 * birth-time flag. It also adds a horoscope chart.
 */
using Eldetec.Models.Data;
using Eldetec.Utilities.Enums;

namespace Eldetec.Models.Response;

public class ConnectionProfileResponse : ConnectionResponse
{
    public GenderType Gender { get; set; }

    public double BirthPlaceLatitude { get; set; }
       
    public double BirthPlaceLongitude { get; set; }
       
    public float BirthPlaceTimeZone { get; set; }

    public bool HasBirthTime { get; set; }

    public HoroscopeChart Horoscope { get; set; }
}
