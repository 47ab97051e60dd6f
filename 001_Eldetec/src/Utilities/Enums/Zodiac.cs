namespace Eldetec.Utilities.Enums;

/// <summary>
/// Signs in zodiac order; Unknown is zero, meaning no sign.
/// </summary>
public enum Zodiac
{
    Unknown = 0,
    Aries,
    Taurus,
    Gemini,
    Cancer,
    Leo,
    Virgo,
    Libra,
    Scorpio,
    Sagittarius,
    Capricorn,
    Aquarius,
    Pisces
}
