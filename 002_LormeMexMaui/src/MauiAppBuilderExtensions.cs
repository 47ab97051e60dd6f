namespace LormeMex.Maui
{
    public static class MauiAppBuilderExtensions
    {
        public static Microsoft.Maui.Hosting.MauiAppBuilder UseLormeMex(
            this Microsoft.Maui.Hosting.MauiAppBuilder builder, string apiKey, Action<Link> onDeferredLinkFound = null, string baseApiUrl = LormeMex.DefaultApiUrl)
        {
            LormeMex.Instance.SetApiKey(apiKey, onDeferredLinkFound, baseApiUrl);

            return builder;
        }
    }
}
