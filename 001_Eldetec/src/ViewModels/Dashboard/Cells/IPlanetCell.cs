/*
 * Contract for a dashboard cell that shows a planet's house and zodiac placement.
 */
using Eldetec.Utilities.Enums;

namespace Eldetec.ViewModels.Dashboard.Cells;

public interface IPlanetCell
{
    int HouseId { get; set; }
    Planet Planet { get; set; }
    Zodiac Zodiac { get; set; }
    bool HasBirthTime { get; set; }
}
