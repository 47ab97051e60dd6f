/*
 * Accepts a name unless it is null, empty or only whitespace.
 */
namespace Eldetec.Utilities.Validators;

public static class NameValidator
{
    public static bool IsValid(string? name)
    {
        return !string.IsNullOrWhiteSpace(name);
    }
}
