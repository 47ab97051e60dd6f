/*
 * Declares one call that returns contacts as the app's own Contact model, given a country code.
 */
using Eldetec.Models.Data;
using Contact = Eldetec.Models.Data.Contact;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Eldetec.Services.Contacts
{
    public interface IContactsService
    {
        Task<IEnumerable<Contact>> GetContactsAsync(string countryCode);
    }
}
