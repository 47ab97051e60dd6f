/*
 * Holds a contact entry, whether it links to a user profile, and its sun sign as both an id and a
 * name.
 */
using Eldetec.Utilities.Enums;

namespace Eldetec.Models.Response
{
    public class ContactResponse
    {
        public string ContactId { get; set; }

        public string RelationshipId { get; set; }
        
        public bool HasUserProfile { get; set; }

        public string UserProfileId { get; set; }

        public string FirstName { get; set; }

        public string ImageUrl { get; set; }

        public int SunSignId { get; set; }

        public string SunSign { get; set; }

        public ConnectionStatus StatusType { get; set; }
    }
}
