/*
 * Carries a gift subscription's recipient phone, email, transaction id and recipient name.
 */
namespace Eldetec.Models.Request
{
    public class GiftSubscriptionRequest
    {
        public string Email { get; set; }
        public string ToPhoneNumber { get; set; }
        public string TransactionId { get; set; }
        public string RecipientName { get; set; }

        /// <summary>
        /// The phone comes first and the email second here, the reverse of the property order.
        /// </summary>
        public GiftSubscriptionRequest(string phone, string email, string transactionId, string recipientName)
        {
            Email = email;
            ToPhoneNumber = phone;
            TransactionId = transactionId;
            RecipientName = recipientName;
        }
    }
}
