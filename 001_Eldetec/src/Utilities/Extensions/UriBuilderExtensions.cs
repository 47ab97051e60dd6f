namespace Eldetec.Utilities.Extensions;

public static class UriBuilderExtensions
{
    /// <summary>
    /// Appends to the path with one slash between, so ".../api/" plus "user/self" gives
    /// ".../api/user/self".
    /// </summary>
    public static UriBuilder AppendUrlSegment(this UriBuilder builder, string segment)
    {
        builder.Path = builder.Path.TrimEnd('/') + "/" + segment.TrimStart('/');
        return builder;
    }

    /// <summary>
    /// Appends key=value with both escaped, so "+1 650" travels as "%2B1%20650". On an empty
    /// builder Query then reads "?key=value", ready to follow a route name.
    /// </summary>
    public static UriBuilder AppendQueryParameter(this UriBuilder builder, string key, string value)
    {
        var query = builder.Query.TrimStart('?');
        var parameter = $"{Uri.EscapeDataString(key)}={Uri.EscapeDataString(value ?? string.Empty)}";
        builder.Query = string.IsNullOrEmpty(query) ? parameter : $"{query}&{parameter}";
        return builder;
    }
}
