/*
 * Gender options, with None as zero, the default unset value.
 */
namespace Eldetec.Utilities.Enums;

public enum GenderType
{
    None = 0,
    Men,
    Women,
    TransMen,
    TransWomen,
    GenderNonconforming
}
