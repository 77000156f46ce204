/*
 * JSON shape of Zones: a "sensors" object keyed by zone id, where each entry holds four optional
 * quality ratings under the names co2, smells, rf and pm.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dratelio.KWL.Core
{
    class ZonesTransport
    {
        /// <summary>
        /// Newtonsoft writes the int zone ids as string keys, such as "0" and "1".
        /// </summary>
        [JsonProperty("sensors")] public Dictionary<int, SensorArrayTransport> Sensors { get; set; }
    }

    class SensorArrayTransport
    {
        /// <summary>
        /// The C# names match SensorArray so ZonesTransportConverter can copy them one to one; only
        /// the JSON names are short.
        /// </summary>
        [JsonProperty("co2")] public Quality? AirQuality { get; set; }
        [JsonProperty("smells")] public Quality? Smells { get; set; }
        [JsonProperty("rf")] public Quality? RelativeHumidity { get; set; }
        [JsonProperty("pm")] public Quality? ParticelMeassurement { get; set; }
    }
}
