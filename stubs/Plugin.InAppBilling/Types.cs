// Stand-in for Plugin.InAppBilling's data types: ItemType, PurchaseState, InAppBillingProduct,
// InAppBillingPurchase and the exception a cancelled purchase raises.
namespace Plugin.InAppBilling;

public enum ItemType
{
    InAppPurchase,
    InAppPurchaseConsumable,
    Subscription
}

public enum PurchaseState
{
    Purchased,
    Canceled,
    Purchasing,
    Failed,
    Restored,
    Deferred,
    PaymentPending,
    Unknown
}

public class InAppBillingProduct
{
    public string ProductId { get; set; } = string.Empty;
    public string LocalizedPrice { get; set; } = string.Empty;
    public long MicrosPrice { get; set; }
    public string CurrencyCode { get; set; } = string.Empty;
}

public class InAppBillingPurchase
{
    public string ProductId { get; set; } = string.Empty;
    public ItemType ItemType { get; set; }
    public DateTime TransactionDateUtc { get; set; }
    public string TransactionIdentifier { get; set; } = string.Empty;
    public string? OriginalTransactionIdentifier { get; set; }
    public PurchaseState State { get; set; }
}

/// <summary>
/// This stub's exception carries only a message; the plugin's also carries a PurchaseError code.
/// </summary>
public class InAppBillingPurchaseException(string message) : Exception(message);
