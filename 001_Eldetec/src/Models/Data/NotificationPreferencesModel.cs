/*
 * Three on/off notification choices set through the primary constructor; the parameterless
 * constructor gives callers a default with every choice turned off.
 */
namespace Eldetec.Models.Data;

public class NotificationPreferencesModel(bool collectiveNotification, bool personalNotification, bool longTermTransitNotification)
{
    public bool CollectiveNotification { get; set; } = collectiveNotification;

    public bool PersonalNotification { get; set; } = personalNotification;

    public bool LongTermTransitNotification { get; set; } = longTermTransitNotification;

    public NotificationPreferencesModel() : this(false, false, false) { }
}
