/*
 * Copies Zones to ZonesTransport and back, zone by zone, including the four Quality fields of each
 * sensor array. A null or empty sensor dictionary becomes null on both sides. An empty Zones
 * therefore comes back with Sensors null, which Zones.AvailableZones reports as no zones.
 */
using System.Collections.Generic;

namespace Dratelio.KWL.Core
{
    class ZonesTransportConverter : IConverter<Zones, ZonesTransport>
    {
        /// <summary>
        /// value must not be null, because its Sensors is read directly.
        /// </summary>
        public ZonesTransport ConvertForth(Zones value)
        {
            return new ZonesTransport
            {
                Sensors = ConvertSensorsForth(value.Sensors)
            };
        }

        private Dictionary<int, SensorArrayTransport> ConvertSensorsForth(IDictionary<int, SensorArray> sensors)
        {
            // An empty dictionary is turned into null, not an empty object.
            if (sensors == null || sensors.Count <= 0) return null;
            var dict = new Dictionary<int, SensorArrayTransport>();
            foreach (var kv in sensors)
            {
                // The source keys are unique, so Add never meets a duplicate; a null SensorArray
                // value would fail when its fields are read.
                dict.Add(kv.Key, ConvertSensorArrayForth(kv.Value));
            }

            return dict;
        }

        private SensorArrayTransport ConvertSensorArrayForth(SensorArray sensorArray)
        {
            return new SensorArrayTransport
            {
                AirQuality = sensorArray.AirQuality,
                Smells = sensorArray.Smells,
                RelativeHumidity = sensorArray.RelativeHumidity,
                ParticelMeassurement = sensorArray.ParticelMeassurement
            };
        }

        /// <summary>
        /// Same precondition as ConvertForth: value must not be null.
        /// </summary>
        public Zones ConvertBack(ZonesTransport value)
        {
            return new Zones
            {
                Sensors = ConvertSensorsBack(value.Sensors)
            };
        }

        private IDictionary<int, SensorArray> ConvertSensorsBack(Dictionary<int, SensorArrayTransport> sensors)
        {
            // For example, {"sensors": {"0": {...}, "1": {...}}} gives a Zones whose
            // AvailableZones are 0 and 1.
            if (sensors == null || sensors.Count <= 0) return null;
            var dict = new Dictionary<int, SensorArray>();
            foreach (var kv in sensors)
            {
                // Keys are copied as they are, so zone ids stay the same in both directions.
                dict.Add(kv.Key, ConvertSensorArrayBack(kv.Value));
            }

            return dict;
        }

        private SensorArray ConvertSensorArrayBack(SensorArrayTransport sensorArray)
        {
            // The internal setters on SensorArray are reachable here because the converter is in
            // the same assembly.
            return new SensorArray
            {
                AirQuality = sensorArray.AirQuality,
                Smells = sensorArray.Smells,
                RelativeHumidity = sensorArray.RelativeHumidity,
                ParticelMeassurement = sensorArray.ParticelMeassurement
            };
        }
    }
}
