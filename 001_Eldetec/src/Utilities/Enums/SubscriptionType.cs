/*
 * Subscription plans with display labels; Unknown is zero, so default(SubscriptionType) is
 * Unknown.
 */
using System.ComponentModel;

namespace Eldetec.Utilities.Enums;

[DefaultValue(SubscriptionType.Unknown)]
public enum SubscriptionType
{
    [Description("Unknown")] Unknown = 0,
    [Description("Monthly")] Monthly,
    [Description("Quarterly")] Quarterly,
    [Description("Early Bird")] EarlyBird,
    [Description("Yearly")] Yearly
}
