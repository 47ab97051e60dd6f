/*
 * Defines the full natal-aspect reply and a reduced model built from it. The model keeps only the
 * title, planet content and the two planet names, dropping the subtitle, intro, aspect type and
 * aspect text.
 */
using Eldetec.Utilities.Enums;

namespace Eldetec.Models.Response
{
    public class NatalAspectResponse
    {
        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string PlanetIntro { get; set; }

        public string PlanetContent { get; set; }

        public AspectType Aspect { get; set; }

        public string AspectContent { get; set; }

        public string NatalPlanet { get; set; }

        public string TransitPlanet { get; set; }
    }

    public class NatalAspectModel
    {
        public string Title { get; set; }
               
        public string PlanetContent { get; set; }
        
        public string NatalPlanet { get; set; }

        public string TransitPlanet { get; set; }

        public NatalAspectModel()
        {
        }

        /// <summary>
        /// Copies four fields one by one. A null response throws NullReferenceException on the
        /// first access.
        /// </summary>
        public NatalAspectModel(NatalAspectResponse response)
        {
            Title = response.Title;
            PlanetContent = response.PlanetContent;
            NatalPlanet = response.NatalPlanet;
            TransitPlanet = response.TransitPlanet;
        }
    }
}
