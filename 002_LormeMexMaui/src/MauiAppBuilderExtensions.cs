/*
 * Configures the shared client with the API key and default base URL, then returns the builder for
 * chaining.
 */
namespace LormeMex.Maui
{
    public static class MauiAppBuilderExtensions
    {
        public static Microsoft.Maui.Hosting.MauiAppBuilder UseLormeMex(
            this Microsoft.Maui.Hosting.MauiAppBuilder builder, string apiKey, Action<Link> onDeferredLinkFound = null)
        {
            LormeMex.Instance.SetApiKey(apiKey, onDeferredLinkFound);

            return builder;
        }
    }
}
