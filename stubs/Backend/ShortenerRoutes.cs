namespace Backend;

/// <summary>Stand-in for the LormeMex link shortener.</summary>
public static class ShortenerRoutes
{
    public static void Map(WebApplication app)
    {
    }
}
