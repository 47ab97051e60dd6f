// Stand-in for CommunityToolkit.Maui.Converters: the converter bases the app derives from and the
// converters its XAML and code use.
using System.Collections;
using System.Globalization;

namespace CommunityToolkit.Maui.Converters;

/// <summary>One-way converter: a value that is not a TFrom gives DefaultConvertReturnValue.</summary>
public abstract class BaseConverterOneWay<TFrom, TTo> : BindableObject, IValueConverter
{
    public virtual TTo DefaultConvertReturnValue { get; set; } = default!;

    public abstract TTo ConvertFrom(TFrom value, CultureInfo? culture);

    /// <summary>
    /// A value of the wrong type silently gives DefaultConvertReturnValue, and targetType is never
    /// checked; the toolkit's converters by default throw an ArgumentException for both unless
    /// their exceptions are suppressed through its options.
    /// </summary>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo? culture) =>
        value is TFrom from ? ConvertFrom(from, culture)
        : value is null && default(TFrom) is null ? ConvertFrom(default!, culture)
        : DefaultConvertReturnValue;

    public virtual object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo? culture) =>
        throw new NotSupportedException($"{GetType().Name} converts one way only.");
}

/// <summary>Two-way converter.</summary>
public abstract class BaseConverter<TFrom, TTo> : BaseConverterOneWay<TFrom, TTo>
{
    public virtual TFrom DefaultConvertBackReturnValue { get; set; } = default!;

    public abstract TFrom ConvertBackTo(TTo value, CultureInfo? culture);

    public override object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo? culture) =>
        value is TTo to ? ConvertBackTo(to, culture) : DefaultConvertBackReturnValue;
}

public class IsNullConverter : BaseConverterOneWay<object?, bool>
{
    public override bool ConvertFrom(object? value, CultureInfo? culture) => value is null;
}

public class IsNotNullConverter : BaseConverterOneWay<object?, bool>
{
    public override bool ConvertFrom(object? value, CultureInfo? culture) => value is not null;
}

/// <summary>
/// One-way here; the toolkit's IntToBoolConverter also converts back, turning true into 1 and false
/// into 0.
/// </summary>
public class IntToBoolConverter : BaseConverterOneWay<int, bool>
{
    public override bool ConvertFrom(int value, CultureInfo? culture) => value != 0;
}

public class InvertedBoolConverter : BaseConverter<bool, bool>
{
    public override bool ConvertFrom(bool value, CultureInfo? culture) => !value;

    public override bool ConvertBackTo(bool value, CultureInfo? culture) => !value;
}

public class IsStringNullOrEmptyConverter : BaseConverterOneWay<string?, bool>
{
    public override bool ConvertFrom(string? value, CultureInfo? culture) => string.IsNullOrEmpty(value);
}

public class IsStringNotNullOrEmptyConverter : BaseConverterOneWay<string?, bool>
{
    public override bool ConvertFrom(string? value, CultureInfo? culture) => !string.IsNullOrEmpty(value);
}

public class IsListNullOrEmptyConverter : BaseConverterOneWay<IEnumerable?, bool>
{
    public override bool ConvertFrom(IEnumerable? value, CultureInfo? culture) => value is null || !value.GetEnumerator().MoveNext();
}

public class IsListNotNullOrEmptyConverter : BaseConverterOneWay<IEnumerable?, bool>
{
    public override bool ConvertFrom(IEnumerable? value, CultureInfo? culture) => value is not null && value.GetEnumerator().MoveNext();
}

/// <summary>
/// One-way here; the toolkit's converter also converts a stream-based image source back to a byte
/// array.
/// </summary>
public class ByteArrayToImageSourceConverter : BaseConverterOneWay<byte[]?, ImageSource?>
{
    public override ImageSource? ConvertFrom(byte[]? value, CultureInfo? culture) =>
        value is null ? null : ImageSource.FromStream(() => new MemoryStream(value));
}

/// <summary>True when the enum value is one of TrueValues, or (with no TrueValues) equals the parameter.</summary>
public class EnumToBoolConverter : BindableObject, IValueConverter
{
    public IList<Enum> TrueValues { get; } = new List<Enum>();

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo? culture) =>
        value is Enum e && (TrueValues.Count > 0 ? TrueValues.Contains(e) : e.Equals(parameter));

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo? culture) =>
        throw new NotSupportedException($"{nameof(EnumToBoolConverter)} converts one way only.");
}
