/*
 * Records a gift subscription sent by a user, copying the recipient and transaction fields from
 * the request.
 */
using Eldetec.Models.Request;

namespace Eldetec.Models.Data
{
    public class GiftLog
    {
        public string UserId { get; set; }
        public string Email { get; set; }
        public string ToPhoneNumber { get; set; }
        public string TransactionId { get; set; }
        public string RecipientName { get; set; }
        public DateTime CreatedAt { get; set; }

        public GiftLog(string userId, GiftSubscriptionRequest request)
        {
            UserId = userId;
            Email = request?.Email;
            // Stamped with local time when the log is built. A null request still yields a log
            // that has only the user id and this time set.
            CreatedAt = DateTime.Now;
            ToPhoneNumber = request?.ToPhoneNumber;
            TransactionId = request?.TransactionId;
            RecipientName = request?.RecipientName;
        }
    }
}
