/*
 * Carries the email, the new password and the code for a password reset.
 */
namespace Eldetec.Models.Request
{
    public class ForgotPasswordRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string Code { get; set; }
    }
}
