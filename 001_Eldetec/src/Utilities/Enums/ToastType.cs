/*
 * Toast message categories: Error, Success or Warning; Error is zero.
 */
namespace Eldetec.Utilities.Enums;

public enum ToastType
{
    Error,
    Success,
    Warning
}
