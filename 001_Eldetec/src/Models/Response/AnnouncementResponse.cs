/*
 * Carries an announced feature name and the date it expires.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace Eldetec.Models.Response
{
    public class AnnouncementResponse
    {
        public string Feature { get; set; }

        public DateTime ExpirationDate { get; set; }
    }
}
