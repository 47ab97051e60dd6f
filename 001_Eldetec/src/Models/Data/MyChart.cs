/*
 * Models a birth chart as lists of houses and planets, and the content shown for it as sections
 * with an intro, a header and cards. A section may carry an optional transit house and sign.
 */
using Newtonsoft.Json;

using Eldetec.Utilities.Extensions;
using Eldetec.Utilities.Enums;

namespace Eldetec.Models.Data
{
    public class HoroscopeChart
    {
        public List<HouseModel> Houses { get; set; }
        public List<PlanetModel> Planets { get; set; }
    }

    public class PlanetModel
    {
        public string Name { get; set; }
        public int SignId { get; set; }
        public string Sign { get; set; }
        public int House {  get; set; }
        public double FullDegree { get; set; }
        public bool IsRetrograde { get; set; }
        
        /// <summary>
        /// Derived from Name through ToPlanet on each read and left out of JSON, so only Name is
        /// stored and sent.
        /// </summary>
        [JsonIgnore]
        public Planet Planet => Name.ToPlanet();
    }

    public class HouseModel
    {
        public int HouseId { get; set; }
        public int SignId { get; set; }
        public string Sign { get; set; }
        /// <summary>
        /// Each house spans the range from StartDegree to EndDegree and names its sign by both id
        /// and text.
        /// </summary>
        public double StartDegree { get; set; }
        public double EndDegree { get; set; }
    }

    public class SignIntercept
    {
        public string Sign { get; set; }
        public int House { get; set; }
    }

    public class MyChartContent
    {
        public int Index { get; set; }
        public string Intro { get; set; }
        /// <summary>
        /// Both are nullable, so a section without a transit simply leaves them null.
        /// </summary>
        public int? TransitHouse { get; set; }
        public string? TransitSign { get; set; }
        public string Header { get; set; }
        public string NatalPlanet { get; set; }
        public List<MyChartCard> Cards { get; set; }
    }

    public class MyChartCard
    {
        public int Index { get; set; }
        public bool Grouped { get; set; }
        public string Title { get; set; }
        public string Font { get; set; }
        public string Icon { get; set; }
        public string Content { get; set; }
    }
}
