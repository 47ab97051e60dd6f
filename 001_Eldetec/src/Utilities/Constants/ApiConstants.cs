/*
 * Holds string keys for app and device metadata. Each constant's value is the same as its own
 * name, so the names and the strings must be kept in step.
 */
namespace Eldetec.Utilities.Constants
{
    public static class ApiConstants
    {
        public const string AppPackage = "AppPackage";

        public const string AppVersion = "AppVersion";

        public const string DeviceOS = "DeviceOS";

        public const string DeviceModel = "DeviceModel";

        public const string DeviceVersion = "DeviceVersion";

        public const string DeviceTimezone = "DeviceTimezone";

        public const string DeviceTime = "DeviceTime";

        public const string DeviceManufacturer = "DeviceManufacturer";
    }
}
