/*
 * Five aspect kinds, the angular relationships between planets in a chart.
 */
namespace Eldetec.Utilities.Enums;

public enum AspectType
{
    Trine,
    Square,
    Sextile,
    Conjunct,
    Opposition
}
