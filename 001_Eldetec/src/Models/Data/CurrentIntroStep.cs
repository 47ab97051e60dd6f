/*
 * Saves where the user is in the intro steps and what they have chosen so far: the astrology
 * level, the cached birth entry, three selected type ids and whether a profile was created.
 */
using Eldetec.Utilities.Enums;

namespace Eldetec.Models.Data
{
    public class CurrentIntroStep
    {
        public IntroStepPosition CurrentStep { get; set; }
        public AstrologyLevel SelectedAstrologyLevel { get; set; }
        public CachedBirthRegistrationInfo BirthRegistrationInfo { get; set; }

        public int SelectedSunTypeId { get; set; }
        public int SelectedMoonTypeId { get; set; }
        public int SelectedRisingTypeId { get; set; }

        public bool ProfileCreated { get; set; }
    }
}
