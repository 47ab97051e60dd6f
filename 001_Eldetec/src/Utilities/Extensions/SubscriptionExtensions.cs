/*
 * Maps store product identifiers to a SubscriptionType by exact, case-sensitive match. Any other
 * string, including null, gives SubscriptionType.Unknown.
 */
using Eldetec.Utilities.Enums;

namespace Eldetec.Utilities.Extensions;

public static class SubscriptionExtensions
{
    public static SubscriptionType ToSubscriptionType(this string productId)
    {
        return productId switch
        {
            "monthly_eldetec_all_access" => SubscriptionType.Monthly,
            "eldetec_all_access_quarterly" => SubscriptionType.Quarterly,
            "eldetec_all_access_early_bird" => SubscriptionType.EarlyBird,
            "eldetec_all_access_yearly" => SubscriptionType.Yearly,

            _ => SubscriptionType.Unknown,
        };
    }
}
