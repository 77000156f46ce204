using System;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// A single timestamped value in the app model; only this assembly can set its values.
    /// </summary>
    public class Measurement<TValue>
    {
        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        /// <value>
        /// The timestamp.
        /// </value>
        public DateTime Timestamp { get; internal set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public TValue Value { get; internal set; }
    }
}
