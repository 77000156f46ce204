using Newtonsoft.Json;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// Filled from JSON; the setters are internal, so only this assembly or the deserializer sets
    /// these values.
    /// </summary>
    public class ActivationTransport
    {
        /// <summary>
        /// The activation key
        /// </summary>
        [JsonProperty("token_guid", NullValueHandling = NullValueHandling.Ignore)]
        public string Token { get; internal set; }

        /// <summary>
        /// Email address to which the key belongs
        /// </summary>
        [JsonProperty("mail", NullValueHandling = NullValueHandling.Ignore)]
        public string Email { get; internal set; }
        /// <summary>
        /// Null handling has no effect on this int, so a missing role reads as 0.
        /// </summary>
        [JsonProperty("user_role", NullValueHandling = NullValueHandling.Ignore)]
        public int UserRole { get; internal set; }
    }
  
}
