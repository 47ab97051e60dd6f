/*
 * Names the two app stores, Apple App Store and Google Play.
 */
namespace Eldetec.Utilities.Enums
{
    public enum AppStore
    {
        AppleAppStore,
        GooglePlayStore
    }
}
