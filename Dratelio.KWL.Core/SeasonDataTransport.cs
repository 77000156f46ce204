using Prinemex.PCL.Core.Database;

using Newtonsoft.Json;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// JSON form of the season settings, using the keys season, bypass and antifreeze.
    /// </summary>
    internal class SeasonDataTransport
    {
        /// <summary>
        /// Gets or sets the season.
        /// </summary>
        /// <value>
        /// The season.
        /// </value>
        [JsonProperty("season")]
        public Season Season { get; set; }

        /// <summary>
        /// Gets or sets the bypass.
        /// </summary>
        /// <value>
        /// The bypass.
        /// </value>
        [JsonProperty("bypass")]
        public Bypass Bypass { get; set; }

        /// <summary>
        /// Gets or sets the antifreeze.
        /// </summary>
        /// <value>
        /// The antifreeze.
        /// </value>
        [JsonProperty("antifreeze")]
        public Antifreeze Antifreeze { get; set; }
    }

    /// <summary>
    /// Copies the three season fields one to one in both directions; a null input throws.
    /// </summary>
    internal class SeasonDataTransportConverter : IConverter<SeasonData, SeasonDataTransport>
    {
        public SeasonDataTransport ConvertForth(SeasonData value)
        {
            return new SeasonDataTransport
            {
                Season = value.Season,
                Bypass = value.Bypass,
                Antifreeze = value.Antifreeze
            };
        }

        public SeasonData ConvertBack(SeasonDataTransport value)
        {
            return new SeasonData
            {
                Season = value.Season,
                Bypass = value.Bypass,
                Antifreeze = value.Antifreeze
            };
        }
    }
}
