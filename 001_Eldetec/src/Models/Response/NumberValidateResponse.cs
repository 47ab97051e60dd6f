/*
 * Holds the result of a phone-number check: the number's type, the original and cleansed forms,
 * and a country code.
 */
using Eldetec.Utilities.Enums;
using Newtonsoft.Json;

namespace Eldetec.Models.Response;

public class NumberValidateResponse
{
    public PhoneType PhoneTypeCode { get; set; }

    public string OriginalPhoneNumber { get; set; }

    public string CountryCodeNumeric { get; set; }

    public string CleansedPhoneNumberNational { get; set; }

    /// <summary>
    /// Only Mobile and Prepaid pass; every other PhoneType value is reported as an error.
    /// </summary>
    [JsonIgnore]
    public bool HasError => PhoneTypeCode is not (PhoneType.Mobile or PhoneType.Prepaid);
}
