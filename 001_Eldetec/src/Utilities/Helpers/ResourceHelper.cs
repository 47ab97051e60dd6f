namespace Eldetec.Utilities.Helpers;

public static class ResourceHelper
{
    /// <summary>
    /// Looks the key up in the app's resources, merged dictionaries included; a missing key or an
    /// app without resources gives the type's default.
    /// </summary>
    public static T GetResourceValue<T>(string key)
    {
        if (Application.Current?.Resources is { } resources && resources.TryGetValue(key, out var value) && value is T result)
            return result;

        return default;
    }
}
