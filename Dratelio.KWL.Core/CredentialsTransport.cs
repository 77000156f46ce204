/*
 * Carries an email and a token, serialized under the JSON names "email" and "token".
 */
using Newtonsoft.Json;

namespace Dratelio.KWL.Core
{
    public class CredentialsTransport
    {
        [JsonProperty("email")] public string Mail { get; set; }
        [JsonProperty("token")] public string Token { get; set; }
    }
}
