using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eldetec.Utilities.Comparers;
using Contact = Eldetec.Models.Data.Contact;
using ContactEmail = Eldetec.Models.Data.ContactEmail;
using ContactPhone = Eldetec.Models.Data.ContactPhone;
using DeviceContacts = Microsoft.Maui.ApplicationModel.Communication.Contacts;

namespace Eldetec.Services.Contacts
{
    /// <summary>
    /// Reads the device's address book; the callers ask for the contacts permission first. Each
    /// contact keeps one entry per distinct e-mail and per distinct number in the given country.
    /// </summary>
    public class ContactsService : IContactsService
    {
        public async Task<IEnumerable<Contact>> GetContactsAsync(string countryCode)
        {
            var contacts = await DeviceContacts.Default.GetAllAsync();
            var phoneComparer = new PhoneComparer(countryCode);
            var emailComparer = new EmailComparer();

            return contacts?
                .Select(x => new Contact
                {
                    Id = x.Id ?? string.Empty,
                    // A contact saved under a single name keeps it as the given name.
                    GivenName = string.IsNullOrWhiteSpace(x.GivenName) && string.IsNullOrWhiteSpace(x.FamilyName) ? x.DisplayName ?? string.Empty : x.GivenName ?? string.Empty,
                    FamilyName = x.FamilyName ?? string.Empty,
                    Emails = x.Emails?
                        .Where(e => !string.IsNullOrWhiteSpace(e.EmailAddress))
                        .Select(e => new ContactEmail(null, e.EmailAddress))
                        .Distinct(emailComparer)
                        .ToList() ?? [],
                    PhoneNumbers = x.Phones?
                        .Where(p => !string.IsNullOrWhiteSpace(p.PhoneNumber))
                        .Select(p => new ContactPhone(null, p.PhoneNumber))
                        .Distinct(phoneComparer)
                        .ToList() ?? []
                })
                .ToList() ?? [];
        }
    }
}
