/*
 * Connection states; Unknown is zero, so an unset value reads as Unknown.
 */
namespace Eldetec.Utilities.Enums;

public enum ConnectionStatus
{
    Unknown,
    Invite,
    Pending,
    Confirm,
    Connected,
    Declined
}
