// Stand-in for Google Places autocomplete (maps/api/place/autocomplete/json): predictions come from a
// small list of real cities kept here, with made-up place ids.
namespace Backend;

public static class PlacesRoutes
{
    public record Place(string Id, string City, string Region, double Lat, double Lon, float Tz, string Type = "locality");

    static readonly Place[] Places =
    [
        new("pl-nyc-001", "New York", "NY, USA", 40.71, -74.01, -5),
        new("pl-lax-002", "Los Angeles", "CA, USA", 34.05, -118.24, -8),
        new("pl-chi-003", "Chicago", "IL, USA", 41.88, -87.63, -6),
        new("pl-spi-004", "Springfield", "IL, USA", 39.78, -89.65, -6),
        new("pl-sgf-005", "Springfield", "MO, USA", 37.21, -93.29, -6),
        new("pl-tor-006", "Toronto", "ON, Canada", 43.65, -79.38, -5),
        new("pl-mex-007", "Mexico City", "CDMX, Mexico", 19.43, -99.13, -6),
        new("pl-lon-008", "London", "UK", 51.51, -0.13, 0),
        new("pl-par-009", "Paris", "France", 48.86, 2.35, 1),
        new("pl-ber-010", "Berlin", "Germany", 52.52, 13.40, 1),
        new("pl-tyo-011", "Tokyo", "Japan", 35.68, 139.69, 9),
        new("pl-syd-012", "Sydney", "NSW, Australia", -33.87, 151.21, 10),
        new("pl-bkn-013", "Brooklyn", "New York, NY, USA", 40.68, -73.94, -5, "sublocality"),
    ];

    public static Place? Find(string? id) => Places.FirstOrDefault(p => p.Id == id);

    public static void Map(WebApplication app)
    {
        app.MapGet("/maps/api/place/autocomplete/json", (string? input, string? key, string? types, Store store) =>
        {
            if (key != store.PlacesKey)
                return Results.Json(new { status = "REQUEST_DENIED", predictions = Array.Empty<object>(), error_message = "The provided API key is invalid." });
            if (string.IsNullOrWhiteSpace(input))
                return Results.Json(new { status = "INVALID_REQUEST", predictions = Array.Empty<object>() });
            // Each piece of types must equal a place's Type, so "(cities)", which Google expands
            // to several types, finds nothing here.
            var wanted = types?.Split('|');
            var predictions = Places
                .Where(p => $"{p.City}, {p.Region}".Contains(input.Trim(), StringComparison.OrdinalIgnoreCase) && (wanted == null || wanted.Contains(p.Type)))
                .OrderBy(p => !p.City.StartsWith(input.Trim(), StringComparison.OrdinalIgnoreCase))
                .Select(p => new
                {
                    description = $"{p.City}, {p.Region}",
                    place_id = p.Id,
                    structured_formatting = new { main_text = p.City, secondary_text = p.Region }
                })
                .ToList();
            return Results.Json(new { status = predictions.Count == 0 ? "ZERO_RESULTS" : "OK", predictions });
        });
    }
}
