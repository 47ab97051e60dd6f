using Eldetec.Utilities.Enums;

namespace Eldetec.Models.Request
{
    /// <summary>
    /// Reports a store purchase or renewal, keyed by the original transaction id.
    /// </summary>
    public class AppSubscriptionRequest
    {
        public string OriginalTransactionId { get; set; }

        /// <summary>
        /// The time this transaction happened.
        /// This may be the time the purchase was first made for the initial transaction. 
        /// This could also be the time of the renewal for a recurring subscription.
        /// And, the single app purchase may happen at any time.
        /// </summary>
        public DateTimeOffset TransactionDate { get; set; }
        public SubscriptionType SubscriptionType { get; set; }
        public bool? IsActive { get; set; }
        public AppStore AppStore { get; set; }

        /// <summary>
        /// SubscriptionType defaults to Unknown and IsActive to null when the caller omits them;
        /// AppStore is never set here.
        /// </summary>
        public AppSubscriptionRequest(
            string transactionId,
            DateTimeOffset transactionDate,
            SubscriptionType subscriptionType = SubscriptionType.Unknown,
            bool? isActive = null)
        {
            OriginalTransactionId = transactionId;
            TransactionDate = transactionDate;
            SubscriptionType = subscriptionType;
            IsActive = isActive;
        }
    }
}
