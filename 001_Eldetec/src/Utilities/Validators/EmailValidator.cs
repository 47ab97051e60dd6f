using System.Text.RegularExpressions;

namespace Eldetec.Utilities.Validators;

public static class EmailValidator
{
    /// <summary>
    /// One "@" with text before it and a dotted domain after it, no spaces; null or empty fails.
    /// </summary>
    public static bool IsValid(string? email)
    {
        return !string.IsNullOrWhiteSpace(email)
            && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }
}
