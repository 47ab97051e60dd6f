/*
 * Holds the tokens from the login response, mapped from snake_case JSON, along with username and
 * password fields. ExpireTime adds ExpiresIn seconds to TokenAquiredDate, so a token acquired at
 * 10:00 with an ExpiresIn of 3600 expires at 11:00.
 */
#nullable disable

using System;

using Newtonsoft.Json;

namespace Eldetec.Models.Response
{
    public class UserLoginResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
        public DateTime TokenAquiredDate { get; set; }
        public DateTime ExpireTime => TokenAquiredDate.AddSeconds(ExpiresIn);
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
