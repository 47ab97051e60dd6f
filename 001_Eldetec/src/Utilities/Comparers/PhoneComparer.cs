/*
 * Treats two contact phones as equal when UnformatPhoneNumber, given this comparer's CountryCode,
 * turns both numbers into the same string, and hashes that same result.
 */
namespace Eldetec.Utilities.Comparers;

using Eldetec.Models.Data;
using Eldetec.Utilities.Extensions;

public class PhoneComparer : IEqualityComparer<ContactPhone>
{
    /// <summary>
    /// Hashes depend on this value, so changing it while the comparer backs a set or dictionary can
    /// change the hashes of items already stored.
    /// </summary>
    public string? CountryCode { get; set; }

    public PhoneComparer(string? countryCode)
    {
        this.CountryCode = countryCode;
    }

    #pragma warning disable
    public bool Equals(ContactPhone x, ContactPhone y)
    {
        return x.PhoneNumber.UnformatPhoneNumber(this.CountryCode)
            == y.PhoneNumber.UnformatPhoneNumber(this.CountryCode);
    }

    public int GetHashCode(ContactPhone x)
    {
        return x.PhoneNumber.UnformatPhoneNumber(this.CountryCode).GetHashCode();
    }
}
