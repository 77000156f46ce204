using System;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// Mirrors ZoneName field for field, with public setters for serialization.
    /// </summary>
    internal class ZoneNameTransport
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string NameValue { get; set; }

        public SensorType Type { get; set; }
    }
}
