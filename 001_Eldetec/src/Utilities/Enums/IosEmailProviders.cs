/*
 * Email apps offered on iOS, numbered zero through three from Gmail.
 */
namespace Eldetec.Utilities.Enums
{
    public enum IosEmailProviders
    {
        Gmail = 0,
        Outlook,
        Yahoo,
        Apple
    }
}
