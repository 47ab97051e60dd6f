// Stand-in for the Eldetec API's SMS routes and the SMS gateway behind them: numbers are checked with
// libphonenumber, codes are made at random and printed on the console instead of being texted.
using PhoneNumbers;

namespace Backend;

public static class SmsRoutes
{
    public record GiftRequest(string? Email, string? ToPhoneNumber, string? TransactionId, string? RecipientName);

    static readonly PhoneNumberUtil Phones = PhoneNumberUtil.GetInstance();

    public static void Map(RouteGroupBuilder authorized)
    {
        authorized.MapGet("Sms/validate", (string? phoneNumber) =>
        {
            var number = Parse(phoneNumber);
            return Results.Json(new
            {
                PhoneTypeCode = Type(number),
                OriginalPhoneNumber = phoneNumber,
                CountryCodeNumeric = number?.CountryCode.ToString(),
                CleansedPhoneNumberNational = number?.NationalNumber.ToString()
            });
        });

        authorized.MapGet("Sms/code", (string? phoneNumber, HttpContext http, Store store) =>
        {
            var number = Parse(phoneNumber);
            if (Type(number) is not ("Mobile" or "Prepaid"))
                return BackendServer.Error("This number cannot receive text messages.");
            var phone = Phones.Format(number!, PhoneNumberFormat.E164);
            var code = new SmsCode(http.Me().UserId, phone, Store.Random(4), DateTime.UtcNow.AddSeconds(store.CodeLifetimeSeconds));
            store.SmsCodes.Add(code);
            Console.WriteLine($"[sms] to {phone}: your Eldetec verification code is {code.Code}");
            return Results.Json(200);
        });

        authorized.MapGet("Sms/code/redeem", (string? code, HttpContext http, Store store) =>
        {
            var user = http.Me();
            var sent = store.SmsCodes.LastOrDefault(x => x.UserId == user.UserId);
            if (sent == null || sent.Code != code || sent.Expires < DateTime.UtcNow)
                return Results.Json(false);
            if (store.Users.Any(u => u != user && u.PhoneNumber == sent.Phone))
                return BackendServer.Error("This phone number is already in use.", 500);
            store.SmsCodes.Remove(sent);
            return Results.Json(true);
        });

        authorized.MapPost("Sms/gift/subscription", (GiftRequest body, HttpContext http, Store store) =>
        {
            if (string.IsNullOrEmpty(body.TransactionId) || string.IsNullOrEmpty(body.ToPhoneNumber))
                return BackendServer.Error("A purchase and a phone number are required.");
            if (store.Gifts.Any(g => g.TransactionId == body.TransactionId))
                return BackendServer.Error("This purchase was already given as a gift.");
            store.Gifts.Add(new Gift(http.Me().UserId, body.Email, body.ToPhoneNumber, body.TransactionId, body.RecipientName, DateTime.UtcNow));
            Console.WriteLine($"[sms] to {body.ToPhoneNumber}: {http.Me().FirstName} gave you a year of Eldetec All Access");
            return Results.Json(new { StatusCode = 200, Message = $"Your gift was sent to {body.RecipientName}." });
        });
    }

    static PhoneNumber? Parse(string? phone)
    {
        try { return string.IsNullOrWhiteSpace(phone) ? null : Phones.Parse(Store.E164(phone), null); }
        catch (NumberParseException) { return null; }
    }

    /// <summary>The app's PhoneType member for the number's real type.</summary>
    static string Type(PhoneNumber? number) =>
        number == null || !Phones.IsValidNumber(number) ? "Invalid" : Phones.GetNumberType(number) switch
        {
            PhoneNumberType.MOBILE or PhoneNumberType.FIXED_LINE_OR_MOBILE => "Mobile",
            PhoneNumberType.FIXED_LINE => "Landline",
            PhoneNumberType.VOIP => "VoIP",
            _ => "Other"
        };
}
