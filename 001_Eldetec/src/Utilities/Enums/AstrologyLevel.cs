/*
 * Levels of astrology depth: None is zero, then Shallow, Wading, Deep.
 */
namespace Eldetec.Utilities.Enums;

public enum AstrologyLevel
{
    None = 0,
    Shallow,
    Wading,
    Deep
}
