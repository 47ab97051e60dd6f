/*
 * Phone line classifications, from Mobile (zero) to Prepaid (five); Invalid is three.
 */
namespace Eldetec.Utilities.Enums;

public enum PhoneType
{
    Mobile,
    Landline,
    VoIP,
    Invalid,
    Other,
    Prepaid
}
