/*
 * JSON body for creating or updating a link; the client rejects a null or 0 AppId before sending.
 */
namespace LormeMex.Maui
{
    public class CreateLinkRequest
    {
        public int? AppId { get; set; }
        public string FullUrl { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string FallbackUrl { get; set; }
        public bool GeneratePreview { get; set; }
    }
}
