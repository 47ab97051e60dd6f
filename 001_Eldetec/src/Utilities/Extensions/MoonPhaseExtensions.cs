/*
 * Maps each MoonPhase value to the name of its icon image. Any value not listed, such as an
 * undefined integer cast to MoonPhase, throws ArgumentOutOfRangeException instead of returning a
 * fallback icon.
 */
using Eldetec.Utilities.Enums;

namespace Eldetec.Utilities.Extensions;

public static class MoonPhaseExtensions
{
    public static string ToIcon(this MoonPhase moonPhase)
    {
        return moonPhase switch
        {
            MoonPhase.FirstQuarter => "ic_moon_first_quarter",
            MoonPhase.Full => "ic_moon_full",
            MoonPhase.LastQuarter => "ic_moon_last_quarter",
            MoonPhase.New => "ic_moon_new",
            MoonPhase.WaningCrescent => "ic_moon_waning_crescent",
            MoonPhase.WaningGibbous => "ic_moon_waning_gibbous",
            MoonPhase.WaxingCrescent => "ic_moon_waxing_crescent",
            MoonPhase.WaxingGibbous => "ic_moon_waxing_gibbous",
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
