/*
 * Finds one zodiac card for a user by planet and card type. The public method asks GetZodiacCard
 * for the planet's cards, then returns the first card whose CardType matches, or null when none
 * does. Missing user data or a missing list yields an empty list, so the lookup then returns null
 * instead of throwing.
 */
using Eldetec.Models.Data;
using Eldetec.Utilities.Enums;

namespace Eldetec.Utilities.Extensions;

public static class ZodiacCardDataExtensions
{
    public static ZodiacCardData? GetCardForPlanetAndCardType(
    this UserZodiacCards? userZodiacCards,
    Planet planet,
    CardType cardType)
    {
        // This empty list is the result for any planet that matches no case in GetZodiacCard.
        var zodiacCardData = new List<ZodiacCardData>();
        zodiacCardData = GetZodiacCard(userZodiacCards, planet, zodiacCardData);
        if(zodiacCardData is null) return null;

        // When several cards share the type, the earliest one in the list wins.
        return zodiacCardData.FirstOrDefault(p => p.CardType == cardType);
    }

    /// <summary>
    /// Builds a new list from the planet's cards. Rising and Ascendant share AscendantCards, Nodes
    /// reads SouthNodeCards, and a planet with no case returns the passed-in list unchanged.
    /// </summary>
    private static List<ZodiacCardData> GetZodiacCard(UserZodiacCards? userZodiacCards, Planet planet, List<ZodiacCardData> zodiacCardData)
    {
        switch(planet)
        {
            case Planet.Sun:
                zodiacCardData = userZodiacCards?.SunCards?.ToList() ?? new List<ZodiacCardData>();
                break;

            case Planet.Moon:
                zodiacCardData = userZodiacCards?.MoonCards?.ToList() ?? new List<ZodiacCardData>();
                break;

            case Planet.Rising or Planet.Ascendant:
                zodiacCardData = userZodiacCards?.AscendantCards?.ToList() ?? new List<ZodiacCardData>();
                break;

            case Planet.Mercury:
                zodiacCardData = userZodiacCards?.MercuryCards?.ToList() ?? new List<ZodiacCardData>();
                break;

            case Planet.Venus:
                zodiacCardData = userZodiacCards?.VenusCards?.ToList() ?? new List<ZodiacCardData>();
                break;

            case Planet.Mars:
                zodiacCardData = userZodiacCards?.MarsCards?.ToList() ?? new List<ZodiacCardData>();
                break;

            case Planet.Jupiter:
                zodiacCardData = userZodiacCards?.JupiterCards?.ToList() ?? new List<ZodiacCardData>();
                break;

            case Planet.Saturn:
                zodiacCardData = userZodiacCards?.SaturnCards?.ToList() ?? new List<ZodiacCardData>();
                break;

            case Planet.Uranus:
                zodiacCardData = userZodiacCards?.UranusCards?.ToList() ?? new List<ZodiacCardData>();
                break;

            case Planet.Neptune:
                zodiacCardData = userZodiacCards?.NeptuneCards?.ToList() ?? new List<ZodiacCardData>();
                break;

            case Planet.Pluto:
                zodiacCardData = userZodiacCards?.PlutoCards?.ToList() ?? new List<ZodiacCardData>();
                break;

            case Planet.Nodes:
                zodiacCardData = userZodiacCards?.SouthNodeCards?.ToList() ?? new List<ZodiacCardData>();
                break;

            case Planet.Midheaven:
                zodiacCardData = userZodiacCards?.MidheavenCards?.ToList() ?? new List<ZodiacCardData>();
                break;
        }

        return zodiacCardData;
    }
}
