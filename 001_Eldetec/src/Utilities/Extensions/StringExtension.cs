/*
 * String helpers for display text, hashing, phone numbers and labels. Most return an empty string
 * for null or empty input, but ToCountryCode returns "+1" and ToLabel returns null.
 * FormatPhoneNumber first normalizes its input through UnformatPhoneNumber to a plus sign and
 * digits, then has libphonenumber parse and format it, so the library's parse errors reach the
 * caller.
 */
using Microsoft.Maui.Controls;
using PhoneNumbers;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Eldetec.Utilities.Extensions;

public static class StringExtension
{
    public static string ToTitle(this string text)
    {
        if(string.IsNullOrEmpty(text))
            return string.Empty;

        return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text);
    }

    /// <summary>
    /// Keeps the first max characters, so "Saturn" with max 3 gives "Sat". A negative max on
    /// non-empty text makes the slice throw.
    /// </summary>
    public static string TruncateBy(this string text, int max)
    {
        if(string.IsNullOrEmpty(text))
            return string.Empty;

        if(text.Length > max)
            return text[..max];
        else
            return text;
    }

    public static string ToSha256Hash(this string value)
    {
        if(string.IsNullOrEmpty(value))
            return string.Empty;

        using(SHA256 sha256 = SHA256.Create())
        {
            // To convert the input string to a byte array and compute the hash.
            byte[] data = sha256.ComputeHash(Encoding.UTF8.GetBytes(value));

            return string.Concat(data.Select(item => item.ToString("x2")));
        }
    }

    /// <summary>
    /// With several words, returns the uppercased first letters of the first two words that start
    /// with a letter: "mary ann lee" gives "MA" and "1st avenue" gives "A". A single word gives its
    /// first two characters uppercased, or its only character. Whitespace-only input gives null.
    /// </summary>
    public static string ToInitials(this string value)
    {
        if(string.IsNullOrEmpty(value))
            return string.Empty;

        var splitted = value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if(splitted is {Length: > 1})
            return string.Concat(
                splitted
                    .Where(x => x.Length >= 1 && char.IsLetter(x[0]))
                    .Select(x => char.ToUpper(x[0]))
                    .Take(2) ?? string.Empty);
        else if(splitted?.ElementAtOrDefault(0)?.Length > 1)
            return splitted?.ElementAtOrDefault(0)?.Substring(0, 2)?.ToUpper();
        else
            return splitted?.ElementAtOrDefault(0)?.Substring(0, 1)?.ToUpper();
    }

    /// <summary>
    /// Turns "jane doe smith" into "Jane D": the title-cased first word plus the uppercased initial
    /// of the second. Later words are dropped, and whitespace-only input gives null.
    /// </summary>
    public static string ToDisplayName(this string value)
    {
        if(string.IsNullOrEmpty(value))
            return string.Empty;

        var splitted = value.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if(splitted is {Length: > 1})
            return $"{splitted?.ElementAtOrDefault(0)?.ToTitle()} {splitted?.ElementAtOrDefault(1)?.Substring(0, 1)?.ToUpper()}";
        else
            return splitted?.ElementAtOrDefault(0)?.ToTitle();
    }

    public static string WithApostrophe(this string value)
    {
        if(string.IsNullOrEmpty(value))
            return string.Empty;

        // The check ignores case, so "James" gives "James'" and "Anna" gives "Anna's".
        if(value.ToLower().EndsWith("s"))
            return $"{value}'";
        else
            return $"{value}'s";
    }

    public static string ToCountryCode(this string value)
    {
        if(string.IsNullOrEmpty(value))
            return "+1";

        var cleanedPhoneNumber = Regex.Replace(value, "[^0-9]", string.Empty);
        PhoneNumberUtil phoneNumberUtil = PhoneNumberUtil.GetInstance();
        // With no region given, the leading plus makes the first digits read as the calling code,
        // so digits starting with 44 give "+44".
        var phone = phoneNumberUtil.Parse("+" + cleanedPhoneNumber, null);
        return $"+{phone.CountryCode}";
    }

    public static string FormatPhoneNumber(
        this string value,
        string country = "")
    {
        if(string.IsNullOrEmpty(value))
            return string.Empty;

        PhoneNumberUtil phoneNumberUtil = PhoneNumberUtil.GetInstance();
        var phoneNumber = phoneNumberUtil.Parse(
            UnformatPhoneNumber(value, country), null);

        return phoneNumberUtil.Format(
            phoneNumber,
            PhoneNumberFormat.INTERNATIONAL);
    }

    public static string UnformatPhoneNumber(
        this string phone,
        string country = "")
    {
        if(string.IsNullOrEmpty(phone))
            return string.Empty;

        phone = Regex.Replace(phone, "[^0-9]", string.Empty);

        if(string.IsNullOrEmpty(country))
            return "+" + phone;

        // A country with no digits becomes empty, and every phone starts with an empty string, so
        // the phone only gets a plus added. Otherwise, country "+1" turns "555 123 4567" into
        // "+15551234567", and "1 555 123 4567" keeps its existing 1 rather than getting a second
        // one.
        country = Regex.Replace(country, "[^0-9]", string.Empty);
        if(phone.StartsWith(country))
            return "+" + phone;

        return "+" + country + phone;
    }

    public static string? ToLabel(this string? value)
    {
        if(string.IsNullOrEmpty(value))
            return null;

        // Keeps ASCII letters, digits and spaces, so "Mars & Venus!" becomes "Mars  Venus" with
        // two spaces.
        return Regex.Replace(value, "[^a-zA-Z0-9 ]", string.Empty) ?? string.Empty;
    }
}
