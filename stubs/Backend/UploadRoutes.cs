// Stand-in for the presigned-URL storage the app uploads profile pictures to: presigned/geturl hands
// out upload URLs on this server, a PUT there stores the bytes under the key, a GET returns them.
namespace Backend;

public static class UploadRoutes
{
    public record PresignRequest(string? Title, string? ContentType, string? RequestId);

    public static void Map(RouteGroupBuilder uploads, RouteGroupBuilder authorized)
    {
        authorized.MapPost("presigned/geturl", (List<PresignRequest> body, HttpContext http, Store store) =>
        {
            return Results.Json(body.Select(x =>
            {
                var key = $"{x.Title ?? Guid.NewGuid().ToString()}{(x.ContentType == "image/png" ? ".png" : x.ContentType == "image/jpeg" ? ".jpg" : "")}";
                store.Presigned[key] = (http.Me().UserId, x.ContentType ?? "application/octet-stream", DateTime.UtcNow.AddMinutes(15));
                return new { key, url = $"{http.Request.Scheme}://{http.Request.Host}/uploads/{Uri.EscapeDataString(key)}" };
            }).ToList());
        });

        uploads.MapPut("{key}", async (string key, HttpRequest request, Store store) =>
        {
            if (!store.Presigned.TryGetValue(key, out var grant) || grant.Expires < DateTime.UtcNow)
                return Results.StatusCode(403);
            using var bytes = new MemoryStream();
            await request.Body.CopyToAsync(bytes);
            store.Uploads[key] = (request.ContentType ?? grant.ContentType, bytes.ToArray());
            return Results.Ok();
        });

        uploads.MapGet("{key}", (string key, Store store) =>
            store.Uploads.TryGetValue(key, out var file) ? Results.File(file.Bytes, file.ContentType) : Results.NotFound());
    }
}
