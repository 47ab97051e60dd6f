/*
 * Pairs one planet's sign for the primary user with its sign for the secondary user.
 */
namespace Eldetec.Models.Response;

public class CosmicComparison
{
    public int Index { get; set; }

    public string Planet { get; set; }

    public string PrimaryUserSign { get; set; }

    public string SecondaryUserSign { get; set; }
}
