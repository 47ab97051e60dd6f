// Stand-in for the Eldetec API's subscription routes. Nothing is granted by default: a subscription
// exists only once the app reports a purchase (PUT subscription), and an offer code is accepted only
// after a test registers it (Store.RegisterOfferCode).
namespace Backend;

public static class SubscriptionRoutes
{
    public record Purchase(string? OriginalTransactionId, DateTimeOffset TransactionDate, int SubscriptionType, bool? IsActive, int AppStore);

    public static void Map(RouteGroupBuilder authorized)
    {
        authorized.MapGet("subscription/status/v2", (HttpContext http, Store store) => Results.Json(store.IsSubscribed(http.Me().UserId)));

        authorized.MapPut("subscription", (Purchase body, HttpContext http, Store store) =>
        {
            if (string.IsNullOrEmpty(body.OriginalTransactionId))
                return BackendServer.Error("A transaction id is required.");
            var user = http.Me();
            store.Subscriptions.RemoveAll(s => s.UserId == user.UserId && s.TransactionId == body.OriginalTransactionId);
            store.Subscriptions.Add(new Subscription(user.UserId, body.OriginalTransactionId, body.TransactionDate, body.SubscriptionType, body.IsActive, body.AppStore));
            return Results.Json(AccountRoutes.Profile(user, store, http.Request));
        });

        authorized.MapPost("subscription/applyoffer", (string? offerCode, string? influencerCode, HttpContext http, Store store) =>
        {
            var user = http.Me();
            if (offerCode == null || !store.OfferCodes.TryGetValue(offerCode, out var code))
                return Results.Json("This offer code is not valid.");
            if (!store.RedeemedOffers.Add((user.UserId, code)))
                return Results.Json("You have already redeemed this offer code.");
            store.Subscriptions.Add(new Subscription(user.UserId, $"offer:{code}:{influencerCode}", DateTimeOffset.UtcNow, 4, true, 0));
            return Results.Json("");
        });
    }
}
