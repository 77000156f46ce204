/*
 * Holds the id, name, name value and sensor type of one zone.
 */
using System;

namespace Dratelio.KWL.Core
{
    public class ZoneName
    {
        /// <summary>
        /// The setters are internal, so the values are filled by
        /// ZoneNameTransportConverter.ConvertBack.
        /// </summary>
        public int Id { get; internal set; }

        public string Name { get; internal set; }

        public string NameValue { get; internal set; }

        public SensorType Type { get; internal set; }
    }
}
