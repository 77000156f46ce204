using System;

using Newtonsoft.Json;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// JSON form of one measurement; the timestamp and value keys are fixed by the attributes.
    /// </summary>
    internal class MeasurementTransport<TValue>
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        /// <value>
        /// The timestamp.
        /// </value>
        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        [JsonProperty("value")]
        public TValue Value { get; set; }

        #endregion
    }
}
