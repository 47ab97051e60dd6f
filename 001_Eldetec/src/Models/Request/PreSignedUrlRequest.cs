/*
 * Requests a presigned URL; JsonProperty gives each field a camelCase JSON name.
 */
using Newtonsoft.Json;

namespace Eldetec.Models.Request
{
    public class PreSignedUrlRequest
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("contentType")]
        public string ContentType { get; set; }

        [JsonProperty("requestId")]
        public string RequestId { get; set; }
    }
}
