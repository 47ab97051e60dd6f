/*
 * Three card levels, One through Three, stored as zero through two.
 */
namespace Eldetec.Utilities.Enums;

public enum CardLevel
{
    One,
    Two,
    Three
}
