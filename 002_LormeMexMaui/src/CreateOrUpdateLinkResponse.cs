/*
 * Empty type that create and update responses are deserialized into.
 */
namespace LormeMex.Maui
{
    public class CreateOrUpdateLinkResponse
    {
    }
}
