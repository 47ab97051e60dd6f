// Stand-in for the Eldetec API's account routes: the token endpoint, sign-up, passwords and the
// user's profile (the e-mail with the reset code is printed on the console).
using System.Net.Mail;

namespace Backend;

public static class AccountRoutes
{
    public record SignUp(string? Username, string? Password, string? EmailHash);
    public record ChangePassword(string? OldPassword, string? NewPassword);
    public record ResetPassword(string? Email, string? Password, string? Code);
    public record BirthInfo(string? FirstName, DateTime? BirthDate, string? BirthPlace, string? BirthTime, string? HomeTown, int AstrologyLevel, string? PlaceId);
    public record PersonalInfo(string? Name, int? Pronoun, string? OldEmail, string? NewEmail, DateTime? BirthDate, TimeSpan? BirthTime,
        bool IsUnknownBirthTime, bool KeepSunArchetype, string? BirthPlace, string? BirthPlaceId, string? PhoneNumber);

    const int MinPasswordLength = 8;

    public static void Map(RouteGroupBuilder root, RouteGroupBuilder api, RouteGroupBuilder authorized)
    {
        root.MapPost("/connect/token", async (HttpRequest request, Store store) =>
        {
            if (!request.HasFormContentType)
                return Results.Json(new { error = "invalid_request" }, statusCode: 400);
            var form = await request.ReadFormAsync();
            if (form["client_id"] != store.ClientId || form["client_secret"] != store.ClientSecret)
                return Results.Json(new { error = "invalid_client", error_description = "Unknown client." }, statusCode: 400);
            switch (form["grant_type"].ToString())
            {
                case "password":
                    var user = store.ByEmail(form["username"]);
                    return user != null && user.PasswordHash == store.HashPassword(user, form["password"].ToString())
                        ? Results.Json(store.IssueTokens(user))
                        : Results.Json(new { error = "invalid_grant", error_description = "The e-mail or password is incorrect." }, statusCode: 400);
                case "refresh_token":
                    var token = form["refresh_token"].ToString();
                    if (!store.RefreshTokens.Remove(token, out var refresh) || refresh.Expires < DateTime.UtcNow || store.ById(refresh.UserId) is not { } owner)
                        return Results.Json(new { error = "invalid_grant", error_description = "The refresh token is invalid." }, statusCode: 400);
                    return Results.Json(store.IssueTokens(owner));
                default:
                    return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
            }
        });

        api.MapPost("register", (SignUp body, Store store) =>
        {
            var errors = new List<object>();
            if (!MailAddress.TryCreate(body.Username, out var address) || address.Address != body.Username || !body.Username.Contains('.'))
                errors.Add(new { Code = "InvalidEmail", Description = $"Email '{body.Username}' is invalid." });
            else if (store.ByEmail(body.Username) != null)
                errors.Add(new { Code = "DuplicateUserName", Description = $"Email '{body.Username}' is already taken." });
            if ((body.Password?.Length ?? 0) < MinPasswordLength)
                errors.Add(new { Code = "PasswordTooShort", Description = $"Passwords must be at least {MinPasswordLength} characters." });
            if (errors.Count > 0)
                return Results.Json(new { Succeeded = false, Errors = errors });

            var user = new User { Email = body.Username!, EmailHash = Store.Sha(body.Username!.ToLowerInvariant()) };
            user.PasswordHash = store.HashPassword(user, body.Password!);
            store.Users.Add(user);
            return Results.Json(new { Succeeded = true, Errors = errors });
        });

        api.MapPost("user/forgotpassword", (string? email, Store store) =>
        {
            if (store.ByEmail(email) is not { } user)
                return Results.Json(new { IsSuccess = false, Message = "No account uses this e-mail." });
            var code = Store.Random(6);
            store.ResetCodes[user.Email.ToLowerInvariant()] = (code, DateTime.UtcNow.AddMinutes(30));
            Console.WriteLine($"[mail] to {user.Email}: your password reset code is {code}");
            return Results.Json(new { IsSuccess = true, Message = "A reset code was sent to your e-mail." });
        });

        api.MapPost("user/resetpassword", (ResetPassword body, Store store) =>
        {
            var user = store.ByEmail(body.Email);
            var key = body.Email?.ToLowerInvariant() ?? "";
            if (user == null || !store.ResetCodes.TryGetValue(key, out var code) || code.Code != body.Code?.Trim() || code.Expires < DateTime.UtcNow)
                return Results.Json(new { IsSuccess = false, Message = "The code is invalid or has expired." });
            if ((body.Password?.Length ?? 0) < MinPasswordLength)
                return Results.Json(new { IsSuccess = false, Message = $"Passwords must be at least {MinPasswordLength} characters." });
            user.PasswordHash = store.HashPassword(user, body.Password!);
            store.ResetCodes.Remove(key);
            store.RevokeTokens(user.UserId);
            return Results.Json(new { IsSuccess = true, Message = "Your password was reset." });
        });

        api.MapGet("user/version", (Store store) => Results.Json(store.AppVersion));

        authorized.MapPost("password/changepassword", (ChangePassword body, HttpContext http, Store store) =>
        {
            var user = http.Me();
            if (user.PasswordHash != store.HashPassword(user, body.OldPassword ?? ""))
                return Results.Json(new { Succeeded = false, Errors = new[] { new { Code = "PasswordMismatch", Description = "Incorrect password." } } });
            if ((body.NewPassword?.Length ?? 0) < MinPasswordLength)
                return Results.Json(new { Succeeded = false, Errors = new[] { new { Code = "PasswordTooShort", Description = $"Passwords must be at least {MinPasswordLength} characters." } } });
            user.PasswordHash = store.HashPassword(user, body.NewPassword!);
            return Results.Json(new { Succeeded = true, Errors = Array.Empty<object>() });
        });

        authorized.MapGet("user/self", (HttpContext http, Store store) => Results.Json(Profile(http.Me(), store, http.Request)));

        authorized.MapPost("user/self", (PersonalInfo body, HttpContext http, Store store) =>
        {
            var user = http.Me();
            if (!string.IsNullOrEmpty(body.NewEmail))
            {
                if (!string.IsNullOrEmpty(body.OldEmail) && !string.Equals(body.OldEmail, user.Email, StringComparison.OrdinalIgnoreCase))
                    return BackendServer.Error("The current e-mail does not match.");
                if (!MailAddress.TryCreate(body.NewEmail, out _))
                    return BackendServer.Error($"Email '{body.NewEmail}' is invalid.");
                if (store.ByEmail(body.NewEmail) is { } other && other != user)
                    return BackendServer.Error($"Email '{body.NewEmail}' is already taken.");
            }
            if (!string.IsNullOrEmpty(body.PhoneNumber) && store.Users.Any(u => u != user && u.PhoneNumber == Store.E164(body.PhoneNumber)))
                return BackendServer.Error("This phone number is already in use.", 500);

            if (!string.IsNullOrEmpty(body.Name)) user.FirstName = body.Name;
            if (body.Pronoun.HasValue) user.Pronoun = body.Pronoun.Value;
            if (!string.IsNullOrEmpty(body.NewEmail)) (user.Email, user.EmailHash) = (body.NewEmail, Store.Sha(body.NewEmail.ToLowerInvariant()));
            if (body.BirthDate.HasValue) user.BirthDate = body.BirthDate.Value.Date;
            if (body.IsUnknownBirthTime) user.BirthTime = null;
            else if (body.BirthTime.HasValue) user.BirthTime = body.BirthTime.Value.ToString();
            if (!string.IsNullOrEmpty(body.BirthPlace)) (user.BirthPlace, user.HomeTown) = (body.BirthPlace, body.BirthPlace.Split(',')[0]);
            if (!string.IsNullOrEmpty(body.BirthPlaceId)) user.PlaceId = body.BirthPlaceId;
            if (!string.IsNullOrEmpty(body.PhoneNumber)) user.PhoneNumber = Store.E164(body.PhoneNumber);
            return Saved(user, store, http.Request);
        });

        authorized.MapPost("user/birthinfo", (BirthInfo body, HttpContext http, Store store) =>
        {
            if (string.IsNullOrWhiteSpace(body.FirstName) || body.BirthDate is null || string.IsNullOrWhiteSpace(body.BirthPlace))
                return BackendServer.Error("Name, birth date and birth place are required.");
            if (body.BirthTime != null && !TimeSpan.TryParse(body.BirthTime, out _))
                return BackendServer.Error($"'{body.BirthTime}' is not a time of day.");
            var user = http.Me();
            (user.FirstName, user.BirthDate, user.BirthPlace, user.BirthTime) = (body.FirstName, body.BirthDate.Value.Date, body.BirthPlace, body.BirthTime);
            (user.HomeTown, user.AstrologyLevel, user.PlaceId, user.HasCompletedOnboarding) = (body.HomeTown, body.AstrologyLevel, body.PlaceId, true);
            return Saved(user, store, http.Request);
        });

        authorized.MapPost("user/photo/update", (string? profilePicKey, HttpContext http, Store store) =>
        {
            var user = http.Me();
            if (profilePicKey == null || !store.Presigned.TryGetValue(profilePicKey, out var p) || p.UserId != user.UserId)
                return BackendServer.Error("Unknown picture key.");
            user.ProfilePicKey = profilePicKey;
            return Saved(user, store, http.Request);
        });

        authorized.MapPost("user/photo/remove", (string? profilePicKey, HttpContext http, Store store) =>
        {
            var user = http.Me();
            if (profilePicKey != user.ProfilePicKey)
                return BackendServer.Error("That picture is not the profile picture.");
            user.ProfilePicKey = null;
            return Saved(user, store, http.Request);
        });

        authorized.MapPost("user/birthtime", (string? birthTime, HttpContext http, Store store) =>
        {
            if (!TimeSpan.TryParse(birthTime, out var time) || time < TimeSpan.Zero || time >= TimeSpan.FromDays(1))
                return BackendServer.Error($"'{birthTime}' is not a time of day.");
            http.Me().BirthTime = time.ToString();
            return Saved(http.Me(), store, http.Request);
        });

        authorized.MapPost("user/birthtimereset", (HttpContext http, Store store) =>
        {
            http.Me().BirthTime = null;
            return Saved(http.Me(), store, http.Request);
        });

        authorized.MapDelete("user", (string? email, HttpContext http, Store store) =>
        {
            var user = http.Me();
            if (!string.Equals(email, user.Email, StringComparison.OrdinalIgnoreCase))
                return BackendServer.Error("The e-mail does not match the account.");
            store.Users.Remove(user);
            store.RevokeTokens(user.UserId);
            store.Connections.RemoveAll(c => c.OwnerId == user.UserId || c.RelatedUserId == user.UserId);
            return Results.Json(true);
        });

        authorized.MapPost("user/notification/preferences", (Preferences body, HttpContext http, Store store) =>
        {
            http.Me().NotificationPreferences = body;
            return Saved(http.Me(), store, http.Request);
        });
    }

    static IResult Saved(User user, Store store, HttpRequest request)
    {
        user.UpdatedDate = DateTime.UtcNow;
        return Results.Json(Profile(user, store, request));
    }

    /// <summary>The EldetecUserModel the app reads.</summary>
    public static object Profile(User u, Store store, HttpRequest request)
    {
        var natal = Astro.NatalOf(u.BirthDate, u.BirthTime);
        var place = PlacesRoutes.Find(u.PlaceId);
        return new
        {
            u.UserId, u.Email, u.Pronoun, u.PhoneNumber, u.FirstName, u.BirthPlace, u.BirthDate, u.BirthTime, u.ProfilePicKey,
            PreSignedImageUrl = store.PhotoUrl(u, request), u.CreatedDate, u.UpdatedDate, IsActive = true, Bio = (string?)null,
            u.HomeTown, u.PlaceId, BirthPlaceLatitude = place?.Lat ?? 0, BirthPlaceLongitude = place?.Lon ?? 0, BirthPlaceTimeZone = place?.Tz ?? 0,
            u.AstrologyLevel, UserZodiac = natal?.Zodiac(), PhotoAlbum = Array.Empty<string>(), UserZodiacCards = natal?.Cards("Planet"),
            Horoscope = natal?.Horoscope(), u.HasCompletedOnboarding, u.NotificationPreferences, IsInSneakPeekMode = false
        };
    }
}
