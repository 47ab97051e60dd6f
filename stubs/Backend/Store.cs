// Stand-in for the Eldetec API's database: users, tokens, codes, uploads, subscriptions, gifts and
// connections, all kept in memory for the life of the process.
using System.Security.Cryptography;
using System.Text;

namespace Backend;

public class User
{
    public string UserId = Guid.NewGuid().ToString();
    public string Email = "", EmailHash = "", PasswordHash = "";
    public string? FirstName, PhoneNumber, BirthPlace, BirthTime, HomeTown, PlaceId, ProfilePicKey;
    public DateTime? BirthDate;
    public int Pronoun, AstrologyLevel;
    public bool HasCompletedOnboarding;
    public DateTime CreatedDate = DateTime.UtcNow, UpdatedDate = DateTime.UtcNow;
    public Preferences? NotificationPreferences;
    public string PhoneHash => Store.Sha(PhoneNumber == null ? null : Store.E164(PhoneNumber));
}

public record Preferences(bool CollectiveNotification, bool PersonalNotification, bool LongTermTransitNotification);

/// <summary>A connection as its owner made it: a chart by hand, or a request to another person.</summary>
public class Conn
{
    public string Id = Guid.NewGuid().ToString();
    public string OwnerId = "";
    public string? RelatedUserId, RelationshipId;
    public string Status = "Unknown";
    public string? FirstName, BirthPlace, PlaceId, BirthTime, PhoneNumber, Email;
    public int Pronoun;
    public DateTime? BirthDate;
    public string? PhoneHash => PhoneNumber == null ? null : Store.Sha(Store.E164(PhoneNumber));
    public string? EmailHash => Email == null ? null : Store.Sha(Email.ToLowerInvariant());
}

public record SmsCode(string UserId, string Phone, string Code, DateTime Expires);
public record Subscription(string UserId, string TransactionId, DateTimeOffset Date, int Type, bool? IsActive, int AppStore);
public record Gift(string FromUserId, string? Email, string? ToPhoneNumber, string? TransactionId, string? RecipientName, DateTime At);

public class Store(IConfiguration config)
{
    public readonly SemaphoreSlim Gate = new(1, 1);
    public readonly List<User> Users = [];
    public readonly List<Conn> Connections = [];
    public readonly List<SmsCode> SmsCodes = [];
    public readonly List<Subscription> Subscriptions = [];
    public readonly List<Gift> Gifts = [];
    public readonly Dictionary<string, (string UserId, DateTime Expires)> AccessTokens = [], RefreshTokens = [];
    public readonly Dictionary<string, (string Code, DateTime Expires)> ResetCodes = [];
    public readonly Dictionary<string, (string UserId, string ContentType, DateTime Expires)> Presigned = [];
    public readonly Dictionary<string, (string ContentType, byte[] Bytes)> Uploads = [];
    public readonly HashSet<string> OfferCodes = new(StringComparer.OrdinalIgnoreCase);
    public readonly HashSet<(string UserId, string Code)> RedeemedOffers = [];

    public string ClientId = config["Auth:ClientId"] ?? "", ClientSecret = config["Auth:ClientSecret"] ?? "";
    public string PlacesKey = config["Places:Key"] ?? "";
    /// <summary>The app version the server asks for (user/version); a test may change it.</summary>
    public string AppVersion = config["App:Version"] ?? "1.0.0";
    public int TokenLifetimeSeconds = config.GetValue("Auth:TokenLifetimeSeconds", 3600);
    public int CodeLifetimeSeconds = config.GetValue("Sms:CodeLifetimeSeconds", 600);

    #region Test hooks

    /// <summary>Makes an offer code redeemable (once per user, for a year of access).</summary>
    public void RegisterOfferCode(string code)
    {
        Gate.Wait();
        try { OfferCodes.Add(code); }
        finally { Gate.Release(); }
    }

    /// <summary>The last SMS code sent to a phone number, as printed on the console.</summary>
    public string? LastSmsCode(string phone) => SmsCodes.LastOrDefault(x => x.Phone == E164(phone))?.Code;

    /// <summary>The password reset code mailed to an address, as printed on the console.</summary>
    public string? LastResetCode(string email) => ResetCodes.TryGetValue(email.ToLowerInvariant(), out var c) ? c.Code : null;

    #endregion

    public static string Sha(string? value) =>
        string.IsNullOrEmpty(value) ? "" : Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(value)));

    public static string E164(string phone) => "+" + new string(phone.Where(char.IsDigit).ToArray());

    public static string Random(int digits) =>
        string.Concat(Enumerable.Range(0, digits).Select(_ => RandomNumberGenerator.GetInt32(10)));

    public string HashPassword(User u, string password) => Sha(u.UserId + ":" + password);

    public User? ByEmail(string? email) => Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

    public User? ById(string? id) => Users.FirstOrDefault(u => u.UserId == id);

    public object IssueTokens(User u)
    {
        var access = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        var refresh = Convert.ToHexString(RandomNumberGenerator.GetBytes(24));
        AccessTokens[access] = (u.UserId, DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds));
        RefreshTokens[refresh] = (u.UserId, DateTime.UtcNow.AddDays(30));
        return new { access_token = access, token_type = "Bearer", expires_in = TokenLifetimeSeconds, refresh_token = refresh, scope = "eldetec offline_access" };
    }

    public User? UserForToken(string? authorization)
    {
        var token = authorization?.StartsWith("Bearer ") == true ? authorization[7..].Trim() : null;
        return token != null && AccessTokens.TryGetValue(token, out var t) && t.Expires > DateTime.UtcNow ? ById(t.UserId) : null;
    }

    public void RevokeTokens(string userId)
    {
        foreach (var k in AccessTokens.Where(x => x.Value.UserId == userId).Select(x => x.Key).ToList()) AccessTokens.Remove(k);
        foreach (var k in RefreshTokens.Where(x => x.Value.UserId == userId).Select(x => x.Key).ToList()) RefreshTokens.Remove(k);
    }

    /// <summary>Active when a recorded subscription is not marked inactive and its term has not run out.</summary>
    public bool IsSubscribed(string userId) => Subscriptions.Any(s => s.UserId == userId && s.IsActive != false &&
        s.Date.AddMonths(s.Type switch { 2 => 3, 3 or 4 => 12, _ => 1 }) > DateTimeOffset.UtcNow);

    public string? PhotoUrl(User u, HttpRequest request) =>
        u.ProfilePicKey != null && Uploads.ContainsKey(u.ProfilePicKey) ? $"{request.Scheme}://{request.Host}/uploads/{u.ProfilePicKey}" : null;

    /// <summary>Requests sent to a phone or e-mail before its owner signed up reach them once they do.</summary>
    public void LinkInvites(User u)
    {
        foreach (var c in Connections.Where(c => c.RelatedUserId == null && c.Status == "Pending" && c.OwnerId != u.UserId &&
                     ((c.PhoneHash != null && c.PhoneHash == u.PhoneHash) || (c.EmailHash != null && c.EmailHash == u.EmailHash))))
            c.RelatedUserId = u.UserId;
    }
}
