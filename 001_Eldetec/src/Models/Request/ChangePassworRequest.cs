/*
 * Sends the old and the new password together for a password change.
 */
namespace Eldetec.Models.Request
{
    public class ChangePassworRequest
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
