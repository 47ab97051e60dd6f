// Stand-in for Plugin.InAppBilling's CrossInAppBilling.Current / IInAppBilling. The store answers
// unpaid: products have prices, but no purchase completes and none exists unless a test marks a
// product bought through CrossInAppBilling.TestStore.
namespace Plugin.InAppBilling;

public interface IInAppBilling
{
    bool CanMakePayments { get; }
    Task<bool> ConnectAsync(bool enablePendingPurchases = true);
    Task DisconnectAsync();
    Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
    Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
    Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string? obfuscatedAccountId = null, string? obfuscatedProfileId = null, string? subOfferToken = null);
    Task<IEnumerable<(string Id, bool Success)>> FinalizePurchaseAsync(params string[] transactionIdentifier);
}

public static class CrossInAppBilling
{
    public static IInAppBilling Current { get; } = new InAppBillingImplementation();

    /// <summary>Only for tests: the store account's purchases. Nothing in the app, host or backend may call it.</summary>
    public static InAppBillingTestStore TestStore { get; } = new();
}

/// <summary>Only for tests. Holds the purchases of the store account; empty unless a test marks one.</summary>
public class InAppBillingTestStore
{
    private readonly List<InAppBillingPurchase> _purchases = [];

    /// <summary>
    /// Only for tests: records the product as bought by the user. From then on PurchaseAsync for it
    /// returns this purchase and GetPurchasesAsync lists it.
    /// </summary>
    public InAppBillingPurchase MarkPurchased(string productId, ItemType itemType = ItemType.Subscription, DateTime? transactionDateUtc = null)
    {
        var purchase = new InAppBillingPurchase
        {
            ProductId = productId,
            ItemType = itemType,
            TransactionDateUtc = transactionDateUtc ?? DateTime.UtcNow,
            TransactionIdentifier = "GPA." + Guid.NewGuid().ToString("N")[..20],
            State = PurchaseState.Purchased
        };
        lock (_purchases)
        {
            _purchases.RemoveAll(p => p.ProductId == productId && p.ItemType == itemType);
            _purchases.Add(purchase);
        }
        return purchase;
    }

    /// <summary>Only for tests: forgets every marked purchase.</summary>
    public void Clear()
    {
        lock (_purchases) _purchases.Clear();
    }

    internal List<InAppBillingPurchase> Snapshot()
    {
        lock (_purchases) return [.. _purchases];
    }
}

internal class InAppBillingImplementation : IInAppBilling
{
    private static readonly Dictionary<string, decimal> PriceList = new()
    {
        ["monthly_eldetec_all_access"] = 9.99m,
        ["eldetec_all_access_quarterly"] = 26.99m,
        ["eldetec_all_access_yearly"] = 94.99m,
        ["eldetec_all_access_early_bird"] = 64.99m,
        ["eldetec_all_access_yearly_gift"] = 94.99m,
        ["valentine_gift_subscription_2024"] = 69.99m
    };

    public bool CanMakePayments => true;

    public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

    public Task DisconnectAsync() => Task.CompletedTask;

    public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
    {
        var products = productIds
            .Where(PriceList.ContainsKey)
            .Select(id => new InAppBillingProduct
            {
                ProductId = id,
                LocalizedPrice = "$" + PriceList[id].ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
                MicrosPrice = (long)(PriceList[id] * 1_000_000),
                CurrencyCode = "USD"
            })
            .ToList();
        return Task.FromResult<IEnumerable<InAppBillingProduct>>(products);
    }

    public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
        Task.FromResult<IEnumerable<InAppBillingPurchase>>(CrossInAppBilling.TestStore.Snapshot().Where(p => p.ItemType == itemType).ToList());

    public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string? obfuscatedAccountId = null, string? obfuscatedProfileId = null, string? subOfferToken = null)
    {
        var bought = CrossInAppBilling.TestStore.Snapshot().FirstOrDefault(p => p.ProductId == productId && p.ItemType == itemType);
        // As on a device when the user backs out of the store sheet.
        return bought is not null
            ? Task.FromResult(bought)
            : Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException("The user cancelled the purchase."));
    }

    public Task<IEnumerable<(string Id, bool Success)>> FinalizePurchaseAsync(params string[] transactionIdentifier)
    {
        var purchases = CrossInAppBilling.TestStore.Snapshot();
        var results = transactionIdentifier.Select(id =>
        {
            var purchase = purchases.FirstOrDefault(p => p.TransactionIdentifier == id);
            return (id, purchase is not null);
        }).ToList();
        return Task.FromResult<IEnumerable<(string Id, bool Success)>>(results);
    }
}
