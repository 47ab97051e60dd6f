/*
 * Declares subscription operations: a query for active status, a details update that returns the
 * user model, and offer redemption.
 */
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using System.Threading.Tasks;

namespace Eldetec.Services.Subscription
{
    public interface ISubscriptionService
    {
        Task<bool> IsAppSubscriptionActive();

        Task<EldetecUserModel> UpdateAppSubscriptionDetails(AppSubscriptionRequest request);

        /// <summary>
        /// influencerCode is optional and defaults to null.
        /// </summary>
        Task<string> RedeemOffer(string offerCode, string influencerCode = null);
    }
}
