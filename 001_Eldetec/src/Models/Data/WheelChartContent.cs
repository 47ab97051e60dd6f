/*
 * Pairs a horoscope chart with its sign intercepts; either may be null.
 */
namespace Eldetec.Models.Data;

public class WheelChartContent
{
    public HoroscopeChart? Chart { get; set; }

    public List<SignIntercept>? SignIntercepts { get; set; }
}
