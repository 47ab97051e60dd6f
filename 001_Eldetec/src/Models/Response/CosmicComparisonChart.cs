/*
 * Holds a titled comparison text with its list of per-planet comparisons.
 */
namespace Eldetec.Models.Response;

public class CosmicComparisonChart
{
    public string Title { get; set; }

    public string Body { get; set; }

    public List<CosmicComparison> Comparisons { get; set; }
}
