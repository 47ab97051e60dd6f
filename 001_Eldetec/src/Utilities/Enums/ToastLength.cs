/*
 * Display durations for a toast message: Short (zero) or Long.
 */
namespace Eldetec.Utilities.Enums;

public enum ToastLength
{
    Short,
    Long,
}
