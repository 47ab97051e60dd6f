namespace Eldetec.Utilities.Extensions;

public static class NumberExtensions
{
    /// <summary>
    /// Ordinal form, so 1 gives "1st", 12 gives "12th" and 22 gives "22nd".
    /// </summary>
    public static string ToFormattedNumber(this int number)
    {
        var suffix = (number % 100) is 11 or 12 or 13 ? "th" : (number % 10) switch
        {
            1 => "st",
            2 => "nd",
            3 => "rd",
            _ => "th"
        };

        return $"{number}{suffix}";
    }

    /// <summary>
    /// Text that is not a whole number comes back unchanged.
    /// </summary>
    public static string ToFormattedNumber(this string number)
    {
        return int.TryParse(number, out var value) ? value.ToFormattedNumber() : number;
    }

    /// <summary>
    /// The house six places away, so 1 gives 7 and 7 gives 1.
    /// </summary>
    public static int ToOppositeHouse(this int house)
    {
        return (house + 5) % 12 + 1;
    }
}
