using System.Collections.Generic;
using System.Linq;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    public static class SensorNames
    {
        /// <summary>
        /// The key is named for CO2 concentration, while the member is called SensorMeasurements;
        /// both must keep this exact string.
        /// </summary>
        public static readonly string SENSOR_MEASUREMENTS = "CO2Concentration";
        public static readonly string ZONES = "Zones";
    }

    /// <summary>
    /// Represents a sensor array
    /// 
    /// It may contain information on Airquality, Smells, RelativeHumidity and Particel Measurement
    /// Whether data is included or not depends on sensor inventory of the device
    /// </summary>
    public class SensorArray
    {
        public Quality? AirQuality { get; internal set; }
        public Quality? Smells { get; internal set; }
        public Quality? RelativeHumidity { get; internal set; }
        public Quality? ParticelMeassurement { get; internal set; }
    }

    /// <summary>
    /// Represents a zone of a device with a sensor array
    /// Where all sensors are collected
    /// 
    /// Currently store the values of a device which has two zones: kitchen and living room
    /// These zones are identified by the numeric ids 0 (kitchen) and 1(living room)
    /// </summary>
    public class Zones
    {
        /// <summary>
        /// Null until populated; AvailableZones and GetSensorArray both treat null as no zones.
        /// </summary>
        internal IDictionary<int, SensorArray> Sensors { get; set; }

        /// <summary>
        /// contains a device's available zones' ids (e.g. 0 for kitchen, 1 for living room)
        /// </summary>
        public IEnumerable<int> AvailableZones
        {
            get
            {
                // Keys order follows the dictionary, so zone ids are not guaranteed to be sorted.
                return Sensors == null ? Enumerable.Empty<int>() : Sensors.Keys;
            }
        }

        /// <summary>
        /// Allows access to a device's zone by the numeric zone id (e.g. 0 for kitchen, 1 for living room)
        /// </summary>
        /// <param name="zone"> Zone Id of the desired zone</param>
        /// <returns>Zone object including the sensor array of the desired zone</returns>
        public SensorArray GetSensorArray(int zone)
        {
            if (Sensors == null || !Sensors.ContainsKey(zone))
            {
                // Returns null for unknown zones rather than throwing, so callers must check.
                return null;
            }

            return Sensors[zone];
        }
    }

    /// <summary>
    /// SensorImpl saves all sensor relevant data (air quality/CO2 level, total and per zone; humidity, particel and smell sensors, per zone)
    /// </summary>
    class SensorsImpl : ISensors
    {
        /// <summary>
        /// CO2 series and the zone sensor arrays are both registered under the Sensors scope.
        /// </summary>
        private readonly IInternalObservableProperty<FloatMeasurements> _sensorMeasurements;
        private readonly IInternalObservableProperty<Zones> _zones;

        /// <summary>
        /// Property for CO2 level measurements, device's overall value and per zone, with current value and historic data
        /// </summary>
        public IObservableValue<FloatMeasurements> SensorMeasurements { get { return _sensorMeasurements; } }

        /// <summary>
        /// Property for DRATELIO Zone objects that keeps information on the device's zones and its Sensor Arrays, including the information that should be shown on these sensors
        /// </summary>
        public IObservableValue<Zones> Zones { get { return _zones; } }

        /// <summary>
        /// Constructor that pass the remote manager the two properties so it knows that distant devices should be informed
        /// about changes and where to send notifications or fetch data from relative paths
        /// </summary>
        /// <param name="container"> Tiny IoC container used for dependency injection/inversion</param>
        /// <param name="remoteManager"> Reference to the RemoteManager which is used for data transport and provides relative paths</param>
        public SensorsImpl(TinyIoCContainer container, IInternalRemoteManager remoteManager)
        {
            _sensorMeasurements = container.ResolveObservableProperty<FloatMeasurements>(SensorNames.SENSOR_MEASUREMENTS);
            remoteManager.Add<FloatMeasurements, FloatMeasurementsTransport>(Scope.Sensors, _sensorMeasurements);

            _zones = container.ResolveObservableProperty<Zones>(SensorNames.ZONES);
            // Zones go through ZonesTransport, whose JSON keys are the short device names.
            remoteManager.Add<Zones, ZonesTransport>(Scope.Sensors, _zones);
        }
    }
}
