/*
 * Groups zodiac card lists by chart point: one nullable list each for the Sun, Moon and Ascendant,
 * the planets Mercury through Pluto, the South Node and the Midheaven. A null list means that
 * group was never set, which is not the same as an empty one.
 */
namespace Eldetec.Models.Data;

public class UserZodiacCards
{
	public List<ZodiacCardData>? SunCards { get; set; }

	public List<ZodiacCardData>? MoonCards { get; set; }

    public List<ZodiacCardData>? AscendantCards { get; set; }

    public List<ZodiacCardData>? MercuryCards { get; set; }

    public List<ZodiacCardData>? VenusCards { get; set; }

    public List<ZodiacCardData>? MarsCards { get; set; }

    public List<ZodiacCardData>? JupiterCards { get; set; }

    public List<ZodiacCardData>? SaturnCards { get; set; }

    public List<ZodiacCardData>? UranusCards { get; set; }

    public List<ZodiacCardData>? NeptuneCards { get; set; }

    public List<ZodiacCardData>? PlutoCards { get; set; }

    public List<ZodiacCardData>? SouthNodeCards { get; set; }

    public List<ZodiacCardData>? MidheavenCards { get; set; }
}
