/*
 * Walks the tag matches in order. The text between two tags becomes a span whose bold and italic
 * come from counters: opening tags raise them and closing tags lower them, so nested or repeated
 * tags stack. Line-break tags add a newline span of their own. A null or non-string value gives an
 * empty FormattedString.
 */
using System.Globalization;
using System.Net;
using System.Text.RegularExpressions;

namespace Eldetec.Converters;

/// <summary>
/// Turns a message with simple HTML into spans: &lt;b&gt;/&lt;strong&gt; bold, &lt;i&gt;/&lt;em&gt; italic,
/// &lt;br&gt; and &lt;p&gt; line breaks; other tags are dropped and entities decoded.
/// </summary>
public class HtmlLabelConverter : IValueConverter
{
    static readonly Regex Tag = new(@"<\s*(/?)\s*(\w+)[^>]*>", RegexOptions.Compiled);

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var formatted = new FormattedString();
        if (value is not string html)
            return formatted;

        // last marks the end of the previous tag. For example, "a <b>b</b>" gives "a " plain and
        // then "b" bold.
        int bold = 0, italic = 0, last = 0;
        foreach (Match match in Tag.Matches(html))
        {
            AddSpan(formatted, html[last..match.Index], bold, italic);
            last = match.Index + match.Length;
            var closing = match.Groups[1].Value == "/";
            switch (match.Groups[2].Value.ToLowerInvariant())
            {
                case "b" or "strong": bold += closing ? -1 : 1; break;
                case "i" or "em": italic += closing ? -1 : 1; break;
                case "br": formatted.Spans.Add(new Span { Text = Environment.NewLine }); break;
                // Only a closing p breaks the line, so "<p>x</p><p>y</p>" gives x, newline, y,
                // newline.
                case "p" when closing: formatted.Spans.Add(new Span { Text = Environment.NewLine }); break;
            }
        }
        AddSpan(formatted, html[last..], bold, italic);
        return formatted;
    }

    static void AddSpan(FormattedString formatted, string text, int bold, int italic)
    {
        if (text.Length == 0)
            return;
        var attributes = (bold > 0 ? FontAttributes.Bold : FontAttributes.None) | (italic > 0 ? FontAttributes.Italic : FontAttributes.None);
        formatted.Spans.Add(new Span { Text = WebUtility.HtmlDecode(text), FontAttributes = attributes });
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
