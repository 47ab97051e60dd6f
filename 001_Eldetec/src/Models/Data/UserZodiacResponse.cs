/*
 * Holds one Zodiac value for each of thirteen chart points, from Sun and Moon through the planets
 * to Ascendant, South Node and Midheaven.
 */
using Eldetec.Utilities.Enums;

namespace Eldetec.Models.Data
{
    public class UserZodiacResponse
    {
        public Zodiac Sun { get; set; }
        public Zodiac Moon { get; set; }
        public Zodiac Ascendant { get; set; }
        public Zodiac Mercury { get; set; }
        public Zodiac Venus { get; set; }
        public Zodiac Mars { get; set; }
        public Zodiac Jupiter { get; set; }
        public Zodiac Saturn { get; set; }
        public Zodiac Uranus { get; set; }
        public Zodiac Neptune { get; set; }
        public Zodiac Pluto { get; set; }
        public Zodiac SouthNode { get; set; }
        public Zodiac Midheaven { get; set; }
    }
}
