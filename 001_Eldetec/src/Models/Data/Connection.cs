/*
 * Shapes chart text for connections: cards grouped under headers either by natal planet and sign
 * or by natal planet and house, a container holding both lists, and a comparison that pairs two
 * users' planets and signs with its own cards.
 */
namespace Eldetec.Models.Data
{
    public class ConnectionContentCard
    {
        public int Index { get; set; }
        public string Title { get; set; }
        public string Font { get; set; }
        public string Icon { get; set; }
        public string Description { get; set; }
    }

    public class ConnectionByHouseContent
    {
        public string NatalPlanet { get; set; }
        public int HouseId { get; set; }
        public string Header { get; set; }
        public List<ConnectionContentCard> Cards { get; set; }
    }

    public class ConnectionBySignContent
    {
        public string NatalPlanet { get; set; }
        public string Sign { get; set; }
        public string Intro { get; set; }
        public string Header { get; set; }
        public List<ConnectionContentCard> Cards { get; set; }
    }

    public class ConnectionChartContent
    {
        public List<ConnectionBySignContent> SignContent { get; set; }
        public List<ConnectionByHouseContent> HouseContent { get; set; }
    }

    /// <summary>
    /// Wraps a single sign comparison rather than a list, unlike ConnectionChartContent.
    /// </summary>
    public class ConnectionChartComparisonContent
    {
        public ConnectionBySignComparisonContent ChartComparison { get; set; }
    }

    public class ConnectionBySignComparisonContent
    {
        public string PrimaryUserPlanet { get; set; }
        public string RelatedUserPlanet { get; set; }
        public string PrimaryUserSign { get; set; }
        public string RelatedUserSign { get; set; }
        public string Intro { get; set; }
        public string Header { get; set; }
        public string Subheader { get; set; }
        public List<ConnectionContentCard> Cards { get; set; }
    }
}
