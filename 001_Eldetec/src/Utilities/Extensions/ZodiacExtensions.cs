/*
 * Converts Zodiac values to image resource names and display text, and maps each sign to its
 * opposite. The image and text methods throw ArgumentOutOfRangeException for any value outside the
 * twelve signs, while ToOppositeZodiac returns Zodiac.Unknown instead. The string overload of
 * ToZodiacImageName first parses the name into the enum, then uses the same lowercase file-name
 * table.
 */
using Eldetec.Utilities.Enums;

namespace Eldetec.Utilities.Extensions;

public static class ZodiacExtensions
{
    public static string ToZodiacImageName(this Zodiac zodiac)
    {
        string resourceBaseUri = "resource://Eldetec.Resources.Images.";
        return zodiac switch
        {
            Zodiac.Aries => $"{resourceBaseUri}aries.svg",
            Zodiac.Taurus => $"{resourceBaseUri}taurus.svg",
            Zodiac.Gemini => $"{resourceBaseUri}gemini.svg",
            Zodiac.Cancer => $"{resourceBaseUri}cancer.svg",
            Zodiac.Leo => $"{resourceBaseUri}leo.svg",
            Zodiac.Virgo => $"{resourceBaseUri}virgo.svg",
            Zodiac.Libra => $"{resourceBaseUri}libra.svg",
            Zodiac.Scorpio => $"{resourceBaseUri}scorpio.svg",
            Zodiac.Sagittarius => $"{resourceBaseUri}sagittarius.svg",
            Zodiac.Capricorn => $"{resourceBaseUri}capricorn.svg",
            Zodiac.Aquarius => $"{resourceBaseUri}aquarius.svg",
            Zodiac.Pisces => $"{resourceBaseUri}pisces.svg",
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    public static string ToZodiacImageName(this string zodiac, bool addResourcePrefix = true)
    {
        // The TryParse result is ignored: on failure, zodiacEnum holds the enum's default value,
        // and that value decides whether a name comes back or the switch throws. Parsing is
        // case-sensitive, so "leo" does not match Leo.
        Enum.TryParse(zodiac, out Zodiac zodiacEnum);
        // With addResourcePrefix false the result has no scheme, e.g.
        // "Eldetec.Resources.Images.aries.svg".
        string resourceBaseUri = (addResourcePrefix ? "resource://" : string.Empty) + "Eldetec.Resources.Images.";
        return zodiacEnum switch
        {
            Zodiac.Aries => $"{resourceBaseUri}aries.svg",
            Zodiac.Taurus => $"{resourceBaseUri}taurus.svg",
            Zodiac.Gemini => $"{resourceBaseUri}gemini.svg",
            Zodiac.Cancer => $"{resourceBaseUri}cancer.svg",
            Zodiac.Leo => $"{resourceBaseUri}leo.svg",
            Zodiac.Virgo => $"{resourceBaseUri}virgo.svg",
            Zodiac.Libra => $"{resourceBaseUri}libra.svg",
            Zodiac.Scorpio => $"{resourceBaseUri}scorpio.svg",
            Zodiac.Sagittarius => $"{resourceBaseUri}sagittarius.svg",
            Zodiac.Capricorn => $"{resourceBaseUri}capricorn.svg",
            Zodiac.Aquarius => $"{resourceBaseUri}aquarius.svg",
            Zodiac.Pisces => $"{resourceBaseUri}pisces.svg",
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    public static string ToText(this Zodiac zodiac)
    {
        // Unlike the image methods, this method's exception names the parameter and carries the
        // value that failed.
        return zodiac switch
        {
            Zodiac.Aries => "Aries",
            Zodiac.Taurus => "Taurus",
            Zodiac.Gemini => "Gemini",
            Zodiac.Cancer => "Cancer",
            Zodiac.Leo => "Leo",
            Zodiac.Virgo => "Virgo",
            Zodiac.Libra => "Libra",
            Zodiac.Scorpio => "Scorpio",
            Zodiac.Sagittarius => "Sagittarius",
            Zodiac.Capricorn => "Capricorn",
            Zodiac.Aquarius => "Aquarius",
            Zodiac.Pisces => "Pisces",
            _ => throw new ArgumentOutOfRangeException(nameof(zodiac), zodiac, null)
        };
    }

    public static Zodiac ToOppositeZodiac(this Zodiac zodiac)
    {
        // Pairs each sign with the sign six places away, e.g. Aries with Libra. The mapping is
        // symmetric, so applying it twice returns the input.
        return zodiac switch
        {
            Zodiac.Scorpio => Zodiac.Taurus,
            Zodiac.Taurus => Zodiac.Scorpio,
            Zodiac.Aries => Zodiac.Libra,
            Zodiac.Libra => Zodiac.Aries,
            Zodiac.Gemini => Zodiac.Sagittarius,
            Zodiac.Sagittarius => Zodiac.Gemini,
            Zodiac.Cancer => Zodiac.Capricorn,
            Zodiac.Capricorn => Zodiac.Cancer,
            Zodiac.Leo => Zodiac.Aquarius,
            Zodiac.Aquarius => Zodiac.Leo,
            Zodiac.Virgo => Zodiac.Pisces,
            Zodiac.Pisces => Zodiac.Virgo,
            _ => Zodiac.Unknown,
        };
    }
}
