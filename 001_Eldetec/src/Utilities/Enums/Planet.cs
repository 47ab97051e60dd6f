/*
 * Astrological bodies and chart points; Sun is zero, and the rest follow in declaration order.
 */
using System.Runtime.Serialization;

namespace Eldetec.Utilities.Enums;

public enum Planet
{
    Sun = 0,
    Moon,
    Rising,
    Venus,
    Mars,
    Node,
    Nodes,
    Saturn,
    Uranus,
    Neptune,
    Pluto,
    Chiron,
    Jupiter,
    Mercury,
    NorthNode,
    SouthNode,
    Ascendant,
    /// <summary>
    /// EnumMember gives the spaced name to serializers that honor it.
    /// </summary>
    [EnumMember(Value = "Part of Fortune")]
    PartofFortune,
    Midheaven,
    StrongestPlanet
}
