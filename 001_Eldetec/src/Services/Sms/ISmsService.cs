/*
 * Declares phone-based code verification, code requests, phone number validation and sending a
 * gift subscription, each asynchronous.
 */
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using System.Threading.Tasks;

namespace Eldetec.Services.Sms
{
	public interface ISmsService
	{
        /// <summary>
        /// Takes only the code; no phone number is passed with it.
        /// </summary>
        Task<bool> VerifyCodeFromPhone(string code);

        Task<BaseResponse> GetCodeByPhone(string phoneNumber);

        Task<NumberValidateResponse> ValidatePhoneNumberAsync(string phoneNumber);

        Task<BaseResponse> SendGiftSubscriptionAsync(GiftSubscriptionRequest request);
    }
}
