using System;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// Copies a ZoneName to and from its transport form; null maps to null in both directions.
    /// </summary>
    internal class ZoneNameTransportConverter : IConverter<ZoneName, ZoneNameTransport>
    {
        public ZoneNameTransport ConvertForth(ZoneName value)
        {
            // Because of this check, null entries in a list passed through
            // EnumerableTransportConverter stay null in place instead of throwing.
            if (value == null)
                return null;

            return new ZoneNameTransport()
            {
                Id = value.Id,
                Name = value.Name,
                Type = value.Type,
                NameValue = value.NameValue
            };
        }

        public ZoneName ConvertBack(ZoneNameTransport value)
        {
            // The same null handling applies on the way back, so a transport list containing nulls
            // converts without error.
            if (value == null)
                return null;

            return new ZoneName()
            {
                Id = value.Id,
                Name = value.Name,
                Type = value.Type,
                NameValue = value.NameValue
            };
        }
    }
}
