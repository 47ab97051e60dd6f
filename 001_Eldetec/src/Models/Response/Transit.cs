/*
 * Describes transit content returned by the service. Each Transit pairs a transiting planet, its
 * house details and an aspect to a natal planet with display text and a date range, and
 * TransitHouse carries per-house titles and content blocks.
 */
using Eldetec.Utilities.Enums;
using Newtonsoft.Json;

namespace Eldetec.Models.Response
{
    public class Transit
    {
        public string TransitingPlanet { get; set; }
        public TransitHouse TransitingPlanetHouse { get; set; }
        public string NatalPlanet { get; set; }
        public AspectType Aspect { get; set; }
        public string AlternateAspect { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string ActivationText { get; set; }

        /// <summary>
        /// JSON names that differ from the property names are mapped explicitly here and on the two
        /// hint headings; the remaining properties match by name.
        /// </summary>
        [JsonProperty("content")]
        public string Description { get; set; }
        public string HintText { get; set; }

        [JsonProperty("hintTextTitle")]
        public string HintTitle { get; set; }

        [JsonProperty("hintTextHeader")]
        public string HintHeader { get; set; }
        /// <summary>
        /// Unlike the dates in TransitHouse, these are not nullable, so an absent value
        /// deserializes to default(DateTime).
        /// </summary>
        public System.DateTime StartDate { get; set; }
        public System.DateTime EndDate { get; set; }
    }

    public class TransitHouse
    {
        public int HouseId { get; set; }
        public string ShortHouseText { get; set; }
        public string FullHouseText { get; set; }
        public string ActivationText { get; set; }
        public System.DateTime? StartDate { get; set; }
        public System.DateTime? EndDate { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public List<HouseContent> HouseContent { get; set; }
    }

    public class HouseContent
    {
        public string Title { get; set; }
        public string Content { get; set; }
    }
}
