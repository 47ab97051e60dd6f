/*
 * Declares account operations: login by email and password, sign-up, password change, a
 * forgot-password request and password reset. Each is asynchronous and uses its own request or
 * response model.
 */
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using System.Threading.Tasks;

namespace Eldetec.Services.Authentication
{
	public interface IAuthenticationService
	{

        public Task<UserLoginResponse> LoginAsync(string email, string password);

		public Task<RegisterUserResponse> SignUpAsync(SignUpRequest signUpRequest);

        Task<bool> ChangePasswordAsync(ChangePassworRequest changePassword);

		Task<bool> ForgotPasswordAsync(string email);

        Task<SuccessResponse> ResetPasswordAsync(ForgotPasswordRequest request);
    };
	
}
