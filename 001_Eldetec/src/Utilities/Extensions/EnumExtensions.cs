using System.ComponentModel;
using System.Reflection;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;

namespace Eldetec.Utilities.Extensions;

public static class EnumExtensions
{
    /// <summary>
    /// The member's [Description] text, or its name when it has none.
    /// </summary>
    public static string GetDescription(this Enum value)
    {
        var field = value.GetType().GetField(value.ToString());
        return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
    }

    /// <summary>
    /// The member whose description or name matches the text, ignoring case, so "He/Him" gives
    /// PronounType.He; no match gives the default member.
    /// </summary>
    public static T GetEnum<T>(this string text) where T : struct, Enum
    {
        foreach (var member in Enum.GetValues<T>())
        {
            if (string.Equals(member.GetDescription(), text, StringComparison.OrdinalIgnoreCase))
                return member;
        }

        return Enum.TryParse<T>(text, true, out var result) ? result : default;
    }

    public static T ToEnum<T>(this string text) where T : struct, Enum => text.GetEnum<T>();

    /// <summary>
    /// Icon name of an aspect.
    /// </summary>
    public static string ToImageName(this AspectType aspect)
    {
        return aspect switch
        {
            AspectType.Trine => AppConstants.Trine,
            AspectType.Square => AppConstants.Square,
            AspectType.Sextile => AppConstants.Sextile,
            AspectType.Conjunct => AppConstants.Conjunction,
            AspectType.Opposition => AppConstants.Opposition,
            _ => throw new ArgumentOutOfRangeException(nameof(aspect), aspect, null)
        };
    }
}
