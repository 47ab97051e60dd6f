/*
 * Link returned by the deep-link and deferred-link lookups.
 */
namespace LormeMex.Maui
{
    public class Link
    {
        public int Id { get; set; }
        public string LongUrl { get; set; }
        public string ShortUrl { get; set; }
    }
}
