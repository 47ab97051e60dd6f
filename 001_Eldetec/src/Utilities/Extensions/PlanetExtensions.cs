/*
 * Translates between planet names, Planet enum values, display text, subtitles, embedded SVG
 * resource paths and theme colors for the UI. The three string parsers treat aliases differently.
 * ToPlanet folds node names into Nodes and "Ascendant" into Rising. ToPlanetTransit keeps
 * NorthNode, SouthNode and Ascendant distinct. ToPlanetAspect folds "Rising" into Ascendant and
 * node names into NorthNode. The string overloads of IsNodes, IsRising, IsPrimalTriadPlanet and
 * ToPlural go through ToPlanet, so an unknown name throws ArgumentOutOfRangeException instead of
 * returning false or empty. The text and image mappers throw for members they don't list, while
 * the color and plural mappers fall back to a default.
 */
using System;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Microsoft.Maui.Graphics;

namespace Eldetec.Utilities.Extensions;

public static class PlanetExtensions
{
    private const string ImagePrefix = "resource://Eldetec.Resources.Images.";

    /// <summary>
    /// Matches exact, case-sensitive text, and both node spellings collapse into the single Nodes
    /// member. Any other string, null included, reaches the discard arm and throws.
    /// </summary>
    public static Planet ToPlanet(this string planet)
    {
        return planet switch
        {
            "Sun" => Planet.Sun,
            "Moon" => Planet.Moon,
            "Rising" or "Ascendant" => Planet.Rising,
            "Mercury" => Planet.Mercury,
            "Venus" => Planet.Venus,
            "Mars" => Planet.Mars,
            "Jupiter" => Planet.Jupiter,
            "Saturn" => Planet.Saturn,
            "Uranus" => Planet.Uranus,
            "Neptune" => Planet.Neptune,
            "Pluto" => Planet.Pluto,
            "The Nodes" or "Nodes" or "North Node" or "South Node" => Planet.Nodes,
            "Midheaven" => Planet.Midheaven,
            _ => throw new ArgumentOutOfRangeException(nameof(planet), planet, null)
        };
    }

    /// <summary>
    /// Ascendant, NorthNode and SouthNode are not listed and throw here; ToText covers them.
    /// </summary>
    public static string ToPlanetTitleText(this Planet planet)
    {
        return planet switch
        {
            Planet.Sun => "Sun",
            Planet.Moon => "Moon",
            Planet.Rising => "Rising",
            Planet.Mercury => "Mercury",
            Planet.Venus => "Venus",
            Planet.Mars => "Mars",
            Planet.Jupiter => "Jupiter",
            Planet.Saturn => "Saturn",
            Planet.Uranus => "Uranus",
            Planet.Neptune => "Neptune",
            Planet.Pluto => "Pluto",
            Planet.Nodes => "The Nodes",
            Planet.Midheaven => "Midheaven",
            _ => throw new ArgumentOutOfRangeException(nameof(planet), planet, null)
        };
    }

    /// <summary>
    /// The combined Nodes member gets southnode.svg and NorthNode gets its own file; SouthNode and
    /// Ascendant are not listed and throw.
    /// </summary>
    public static string PlanetToImageName(this Planet planet)
    {
        var prefix = ImagePrefix;

        return planet switch
        {
            Planet.Sun => prefix + "sun2.svg",
            Planet.Moon => prefix + "moon2.svg",
            Planet.Rising => prefix + "rising2.svg",
            Planet.Mercury => prefix + "mercury.svg",
            Planet.Venus => prefix + "venus.svg",
            Planet.Mars => prefix + "mars.svg",
            Planet.Jupiter => prefix + "jupiter.svg",
            Planet.Saturn => prefix + "saturn.svg",
            Planet.Uranus => prefix + "uranus.svg",
            Planet.Neptune => prefix + "neptune.svg",
            Planet.Pluto => prefix + "pluto.svg",
            Planet.Nodes => prefix + "southnode.svg",
            Planet.NorthNode => prefix + "northnode.svg",
            Planet.Midheaven => prefix + "midheaven.svg",
            _ => throw new ArgumentOutOfRangeException(nameof(planet), planet, null)
        };
    }

    /// <summary>
    /// Only Sun, Moon, Rising/Ascendant and Midheaven have an icon here; every other planet throws.
    /// </summary>
    public static string PlanetToIcon(this Planet planet)
    {
        var prefix = ImagePrefix;

        return planet switch
        {
            Planet.Sun => prefix + "sun_icon.svg",
            Planet.Moon => prefix + "moon_icon.svg",
            Planet.Rising or Planet.Ascendant => prefix + "rising_icon.svg",
            Planet.Midheaven => prefix + "midheaven.svg",
            _ => throw new ArgumentOutOfRangeException(nameof(planet), planet, null)
        };
    }

    /// <summary>
    /// Differs from PlanetToImageName for Sun, Moon, Rising and Nodes, and gives SouthNode its own
    /// image; Ascendant still throws.
    /// </summary>
    public static string PlanetToImageNameLevel2(this Planet planet)
    {
        var prefix = ImagePrefix;

        return planet switch
        {
            Planet.Sun => prefix + "sun_centered.svg",
            Planet.Moon => prefix + "moon.svg",
            Planet.Rising => prefix + "rising.svg",
            Planet.Mercury => prefix + "mercury.svg",
            Planet.Venus => prefix + "venus.svg",
            Planet.Mars => prefix + "mars.svg",
            Planet.Jupiter => prefix + "jupiter.svg",
            Planet.Saturn => prefix + "saturn.svg",
            Planet.Uranus => prefix + "uranus.svg",
            Planet.Neptune => prefix + "neptune.svg",
            Planet.Pluto => prefix + "pluto.svg",
            Planet.Nodes => prefix + "thenodes.svg",
            Planet.NorthNode => prefix + "northnode.svg",
            Planet.SouthNode => prefix + "southnode.svg",
            Planet.Midheaven => prefix + "midheaven.svg",
            _ => throw new ArgumentOutOfRangeException(nameof(planet), planet, null)
        };
    }

    public static string PlanetToImageNameLevel2(this string planet)
    {
        var prefix = ImagePrefix;
        // Enum.TryParse reads enum member names (case-sensitive) or numeric text, not display text
        // such as "The Nodes". On failure, including null input, parsed is left at the enum's
        // default value, so the switch then uses whichever member has value zero, or throws if
        // that member isn't listed.
        Enum.TryParse<Planet>(planet, out var parsed);

        // NorthNode and SouthNode are missing from this switch, so "NorthNode" parses but then
        // throws, unlike the Planet overload above.
        return parsed switch
        {
            Planet.Sun => prefix + "sun_centered.svg",
            Planet.Moon => prefix + "moon.svg",
            Planet.Rising => prefix + "rising.svg",
            Planet.Mercury => prefix + "mercury.svg",
            Planet.Venus => prefix + "venus.svg",
            Planet.Mars => prefix + "mars.svg",
            Planet.Jupiter => prefix + "jupiter.svg",
            Planet.Saturn => prefix + "saturn.svg",
            Planet.Uranus => prefix + "uranus.svg",
            Planet.Neptune => prefix + "neptune.svg",
            Planet.Pluto => prefix + "pluto.svg",
            Planet.Nodes => prefix + "thenodes.svg",
            Planet.Midheaven => prefix + "midheaven.svg",
            _ => throw new ArgumentOutOfRangeException(nameof(planet), planet, null)
        };
    }

    /// <summary>
    /// Ascendant shares the Rising subtitle; NorthNode and SouthNode throw because only the
    /// combined Nodes member has one.
    /// </summary>
    public static string PlanetToSubTitle(this Planet planet)
    {
        return planet switch
        {
            Planet.Sun => "The bedrock of your identity & authenticity",
            Planet.Moon => "General outlook, mood, and attitude",
            Planet.Rising or Planet.Ascendant => "Your style, essence, and vibe",
            Planet.Mercury => "Finding your true voice",
            Planet.Venus => "Who and how you love",
            Planet.Mars => "How to keep it hot",
            Planet.Jupiter => "The true meaning of success",
            Planet.Saturn => "Where hard work counts",
            Planet.Uranus => "Your right to be yourself",
            Planet.Neptune => "Your inner mystic",
            Planet.Pluto => "Healing your wounds",
            Planet.Nodes => "How to overcome karmic blocks",
            Planet.Midheaven => "Your role in the community",
            _ => throw new ArgumentOutOfRangeException(nameof(planet), planet, null)
        };
    }

    /// <summary>
    /// Keeps "North Node", "South Node" and "Ascendant" as separate members. "The Nodes" and
    /// "Nodes" are not accepted and throw.
    /// </summary>
    public static Planet ToPlanetTransit(this string planet)
    {
        return planet switch
        {
            "Sun" => Planet.Sun,
            "Moon" => Planet.Moon,
            "Rising" => Planet.Rising,
            "Mercury" => Planet.Mercury,
            "Venus" => Planet.Venus,
            "Mars" => Planet.Mars,
            "Jupiter" => Planet.Jupiter,
            "Saturn" => Planet.Saturn,
            "Uranus" => Planet.Uranus,
            "Neptune" => Planet.Neptune,
            "Pluto" => Planet.Pluto,
            "North Node" => Planet.NorthNode,
            "South Node" => Planet.SouthNode,
            "Ascendant" => Planet.Ascendant,
            "Midheaven" => Planet.Midheaven,
            _ => throw new ArgumentOutOfRangeException(nameof(planet), planet, null)
        };
    }

    /// <summary>
    /// With addResourcePrefix false, Sun gives "Eldetec.Resources.Images.sun_icon.svg".
    /// isRetrograde changes the file only for Sun through Pluto; Rising/Ascendant, the node members
    /// and Midheaven ignore it, and the combined Nodes member throws.
    /// </summary>
    public static string PlanetTransitToIcon(this Planet planet, bool addResourcePrefix = true, bool isRetrograde = false)
    {
        var prefix = (addResourcePrefix ? "resource://" : string.Empty) + "Eldetec.Resources.Images.";

        return planet switch
        {
            Planet.Sun => prefix + (isRetrograde ? "sun_retrograde.svg" : "sun_icon.svg"),
            Planet.Moon => prefix + (isRetrograde ? "moon_retrograde.svg" : "moon_icon.svg"),
            Planet.Rising or Planet.Ascendant => prefix + "rising_icon.svg",
            Planet.Mercury => prefix + (isRetrograde ? "mercury_retrograde.svg" : "mercury.svg"),
            Planet.Venus => prefix + (isRetrograde ? "venus_retrograde.svg" : "venus.svg"),
            Planet.Mars => prefix + (isRetrograde ? "mars_retrograde.svg" : "mars.svg"),
            Planet.Jupiter => prefix + (isRetrograde ? "jupiter_retrograde.svg" : "jupiter.svg"),
            Planet.Saturn => prefix + (isRetrograde ? "saturn_retrograde.svg" : "saturn.svg"),
            Planet.Uranus => prefix + (isRetrograde ? "uranus_retrograde.svg" : "uranus.svg"),
            Planet.Neptune => prefix + (isRetrograde ? "neptune_retrograde.svg" : "neptune.svg"),
            Planet.Pluto => prefix + (isRetrograde ? "pluto_retrograde.svg" : "pluto.svg"),
            Planet.NorthNode => prefix + "northnode.svg",
            Planet.SouthNode => prefix + "southnode.svg",
            Planet.Midheaven => prefix + "midheaven.svg",
            _ => throw new ArgumentOutOfRangeException(nameof(planet), planet, null)
        };
    }

    /// <summary>
    /// Names every member mapped anywhere in this class. Each result parses back through
    /// ToPlanetTransit to the same member, except Nodes, whose "The Nodes" is rejected there.
    /// </summary>
    public static string ToText(this Planet planet)
    {
        return planet switch
        {
            Planet.Sun => "Sun",
            Planet.Moon => "Moon",
            Planet.Rising => "Rising",
            Planet.Ascendant => "Ascendant",
            Planet.Mercury => "Mercury",
            Planet.Venus => "Venus",
            Planet.Mars => "Mars",
            Planet.Jupiter => "Jupiter",
            Planet.Saturn => "Saturn",
            Planet.Uranus => "Uranus",
            Planet.Neptune => "Neptune",
            Planet.Pluto => "Pluto",
            Planet.Nodes => "The Nodes",
            Planet.NorthNode => "North Node",
            Planet.SouthNode => "South Node",
            Planet.Midheaven => "Midheaven",
            _ => throw new ArgumentOutOfRangeException(nameof(planet), planet, null)
        };
    }

    /// <summary>
    /// Opposite to ToPlanet, "Rising" becomes Ascendant, and every listed node spelling becomes
    /// NorthNode. Bare "Nodes" is not accepted.
    /// </summary>
    public static Planet ToPlanetAspect(this string planet)
    {
        return planet switch
        {
            "Sun" => Planet.Sun,
            "Moon" => Planet.Moon,
            "Rising" or "Ascendant" => Planet.Ascendant,
            "Mercury" => Planet.Mercury,
            "Venus" => Planet.Venus,
            "Mars" => Planet.Mars,
            "Jupiter" => Planet.Jupiter,
            "Saturn" => Planet.Saturn,
            "Uranus" => Planet.Uranus,
            "Neptune" => Planet.Neptune,
            "Pluto" => Planet.Pluto,
            "The Nodes" or "North Node" or "South Node" => Planet.NorthNode,
            "Midheaven" => Planet.Midheaven,
            _ => throw new ArgumentOutOfRangeException(nameof(planet), planet, null)
        };
    }

    /// <summary>
    /// Formats a longitude as degrees within its 30-degree span plus truncated minutes. For 45.75,
    /// floor 45 % 30 gives 15, and floor(0.75 × 60) gives 45, so the result is "15° 45'". For 5.5
    /// the result is "05° 30'". Degrees are padded to two digits but minutes are not, so 7 minutes
    /// prints as "7'".
    /// </summary>
    public static string ToSexagesimalAngle(this double decimalDegree)
    {
        // The modulo keeps whole degrees in 0–29 for non-negative input.
        var degrees = (int)(Math.Floor(decimalDegree) % 30d);
        var minutes = (int)Math.Floor((decimalDegree - Math.Floor(decimalDegree)) * 60d);
        var degreeText = degrees < 10 ? $"0{degrees:N0}°" : $"{degrees:N0}°";

        return $"{degreeText} {minutes}'";
    }

    public static bool IsNodes(this Planet planet)
    {
        // Counts the combined Nodes member and both single-node members as nodes.
        return planet is Planet.Nodes or Planet.NorthNode or Planet.SouthNode;
    }

    public static bool IsNodes(this string planet)
    {
        // ToPlanet turns "North Node" or "South Node" into Nodes, which counts, while unknown text
        // throws.
        return planet.ToPlanet().IsNodes();
    }

    public static bool IsPrimalTriadPlanet(this Planet planet)
    {
        // These are the same members that get their own colors in the Color mappers below.
        return planet is Planet.Sun or Planet.Moon or Planet.Rising or Planet.Ascendant;
    }

    public static bool IsRising(this string planet)
    {
        // Through ToPlanet, "Ascendant" text becomes Rising and returns true.
        return planet.ToPlanet().IsRising();
    }

    public static bool IsRising(this Planet planet)
    {
        return planet is Planet.Rising or Planet.Ascendant;
    }

    public static bool IsPrimalTriadPlanet(this string planet)
    {
        return planet.ToPlanet().IsPrimalTriadPlanet();
    }

    /// <summary>
    /// Only Sun, Moon and Rising/Ascendant get themed colors; any other member falls back and never
    /// throws. The secondary, background and chip mappers below work the same way.
    /// </summary>
    public static Color ToPrimaryColor(this Planet planet)
    {
        return planet switch
        {
            Planet.Sun => AppConstants.Orange900,
            Planet.Moon => AppConstants.Chartreuse900,
            Planet.Rising or Planet.Ascendant => AppConstants.Burgundy700,
            _ => AppConstants.Black900
        };
    }

    public static Color ToSecondaryColor(this Planet planet)
    {
        return planet switch
        {
            Planet.Sun => AppConstants.Orange600,
            Planet.Moon => AppConstants.Chartreuse700,
            Planet.Rising or Planet.Ascendant => AppConstants.Burgundy400,
            _ => AppConstants.Gray700
        };
    }

    public static Color ToBackgroundColor(this Planet planet)
    {
        return planet switch
        {
            Planet.Sun => AppConstants.Orange100,
            Planet.Moon => AppConstants.Green100,
            Planet.Rising or Planet.Ascendant => AppConstants.Burgundy100,
            _ => AppConstants.Cream200
        };
    }

    public static Color ToHouseChipColor(this Planet planet)
    {
        // Sun and Rising/Ascendant share the same chip color, so only Moon stands apart among the
        // three.
        return planet switch
        {
            Planet.Sun => AppConstants.Burgundy800,
            Planet.Moon => AppConstants.Chartreuse800,
            Planet.Rising or Planet.Ascendant => AppConstants.Burgundy800,
            _ => AppConstants.Burgundy500
        };
    }

    public static string ToPlural(this string planet)
    {
        // Unknown names throw inside ToPlanet, but known planets beyond Mars reach the discard arm
        // and return an empty string.
        return planet.ToPlanet().ToPlural();
    }

    public static string ToPlural(this Planet planet)
    {
        // Ascendant and Mars keep their singular text; every member after Mars returns empty.
        return planet switch
        {
            Planet.Sun => "Suns",
            Planet.Moon => "Moons",
            Planet.Rising => "Rising Signs",
            Planet.Ascendant => "Ascendant",
            Planet.Mercury => "Mercurys",
            Planet.Venus => "Venuses",
            Planet.Mars => "Mars",
            _ => string.Empty
        };
    }

    public static Color ToPlanetColor(this Planet planet)
    {
        return planet switch
        {
            Planet.Sun => AppConstants.YellowOrange,
            Planet.Moon => AppConstants.Shocking,
            Planet.Rising or Planet.Ascendant => AppConstants.LightBlue,
            _ => AppConstants.White
        };
    }

    /// <summary>
    /// Sun and Moon use the small icons from PlanetToIcon. Node names are matched here first
    /// because ToPlanet would fold "North Node" into Nodes, which gives southnode.svg. The unspaced
    /// "NorthNode" and "SouthNode" spellings also work here even though ToPlanet rejects them.
    /// Other names go through ToPlanet, so "Ascendant" gives rising2.svg and an unknown name
    /// throws.
    /// </summary>
    public static string ToCurrentSkyIcon(this string planet)
    {
        return planet switch
        {
            "Sun" or "Moon" => planet.ToPlanet().PlanetToIcon(),
            "South Node" or "SouthNode" => Planet.Nodes.PlanetToImageName(),
            "North Node" or "NorthNode" => Planet.NorthNode.PlanetToImageName(),
            _ => planet.ToPlanet().PlanetToImageName()
        };
    }
}
