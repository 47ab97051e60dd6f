/*
 * Describes a country for phone entry and converts it to a picker entry. The entry's text is the
 * flag, phone code and name separated by two spaces, and the country itself is passed along.
 */
using Eldetec.Controls;

namespace Eldetec.Models.Data
{
    public class Country
    {
        public string Flag { get; set; }
        public string Name { get; set; }
        public string PhoneCode { get; set; }
        public string IsoCode { get; set; }

        public Country() { }

        public Country(string flag, string name, string phoneCode, string isoCode)
        {
            Flag = flag;
            Name = name;
            PhoneCode = phoneCode;
            IsoCode = isoCode;
        }

        public PickerItem ToPickerItem() => new($"{Flag}  {PhoneCode}  {Name}", this);
    }
}
