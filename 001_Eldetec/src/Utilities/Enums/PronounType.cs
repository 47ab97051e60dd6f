/*
 * Pronoun choices with display text in Description; Unknown is zero, the default.
 */
using System.ComponentModel;

namespace Eldetec.Utilities.Enums;

public enum PronounType
{
    [Description("Unknown")] Unknown = 0,
    [Description("He/Him")] He,
    [Description("She/Her")] She,
    [Description("They/Them")] They
}
