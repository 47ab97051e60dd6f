/*
 * Eight lunar phases in cycle order, each with a readable Description label.
 */
using System.ComponentModel;

namespace Eldetec.Utilities.Enums;

/// <summary>
/// The DefaultValue names New, which is also zero, so default(MoonPhase) is New.
/// </summary>
[DefaultValue(MoonPhase.New)]
public enum MoonPhase
{
    [Description("New Moon")] New,
    [Description("Waxing Crescent")] WaxingCrescent,
    [Description("First Quarter")] FirstQuarter,
    [Description("Waxing Gibbous")] WaxingGibbous,
    [Description("Full Moon")] Full,
    [Description("Waning Gibbous")] WaningGibbous,
    [Description("Last Quarter")] LastQuarter,
    [Description("Waning Crescent")] WaningCrescent
}
