/*
 * Builds the demo values that Backend queues for each scope, as arrays of name/value pairs keyed
 * by the shared name constants. Series data comes from the FloatMeasurements overloads. The
 * zone-level overload creates a dictionary from zone index to Day, Week and Month arrays. The
 * innermost overload fills each array with uniform random values and with timestamps spaced back
 * from now by Timestamp. Sensor data follows the four demo zones from DemoZoneNames, whose ids key
 * both the measurements and the quality grades, and every call yields fresh random values and
 * clock-relative timestamps.
 */
using Dratelio.KWL.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratelio.KWL.Droid.CoreHelper
{

    public partial class DemoData
    {
        /// <summary>
        /// Flow rate is a single zone of random values between 80 and 98. The three filter due
        /// dates fall ten, twelve and fifteen months after now. Only the control mode depends on
        /// the device type.
        /// </summary>
        public static KeyValuePair<string, object>[] VentilationValues(DeviceType type)
        {
            return new[]{
                        new KeyValuePair<string,object>(VentilationValueNames.VENTILATION_LEVEL, VentilationLevel.Level3),
                        new KeyValuePair<string,object>(VentilationValueNames.FLOW_RATE, FloatMeasurements(1, 80f, 98f)),
                        new KeyValuePair<string,object>(VentilationValueNames.SEASON, SeasonData()),
                        new KeyValuePair<string,object>(VentilationValueNames.DEVICE_FILTER_DUE_DATE, DateTime.Now.AddYears(1).AddMonths(-2)),
                        new KeyValuePair<string,object>(VentilationValueNames.ROOM_FILTER_DUE_DATE, DateTime.Now.AddYears(1)),
                        new KeyValuePair<string,object>(VentilationValueNames.EXTERNAL_FILTER_DUE_DATE, DateTime.Now.AddYears(1).AddMonths(3)),
                        new KeyValuePair<string,object>(VentilationValueNames.SAVED_ENERGY, SavedEnergy()),
                        new KeyValuePair<string,object>(VentilationValueNames.CONTROL_MODE, ControlModeData(type))
                    };
        }

        /// <summary>
        /// The season is fixed to winter, whatever the current date.
        /// </summary>
        private static SeasonDataTransport SeasonData()
        {
            return new SeasonDataTransport()
            {
                Season = Season.Winter
            };
        }

        /// <summary>
        /// Produces twelve yearly values between 80 and 480 under the single key 0. Current takes
        /// the last array element, which is the newest point because Timestamp gives index 0 the
        /// current time. The 0 fallback covers an empty array, which a count of 12 does not
        /// produce.
        /// </summary>
        private static FloatMeasurementsTransport SavedEnergy()
        {
            var rnd = new Random();
            var result = new FloatMeasurementsTransport();

            var yearly = FloatMeasurements(12, 80, 480, TimeSpanResolution.Year, rnd);
            var res = new Dictionary<TimeSpanResolution, MeasurementTransport<float>[]>();
            res.Add(TimeSpanResolution.Year, yearly);

            result.Measurements = new Dictionary<int, Dictionary<TimeSpanResolution, MeasurementTransport<float>[]>>();
            result.Measurements.Add(0, res);

            var last = yearly.LastOrDefault();

            result.Current = last != null ? last.Value : 0;

            return result;
        }

        // TEMPERATURE

        public static KeyValuePair<string, object>[] TemperatureValues()
        {
            // Room temperature is a random 17..25 series. The reference and maximum are adjustable
            // in 0.5 steps: 20 within 18..25 and 26 within 18..30. The air temperatures are plain
            // integers and the afterburner flag is a boolean.
            return new[]{
                        new KeyValuePair<string,object>(TemperatureNames.ROOM, FloatMeasurements(1, 17f, 25f)),
                        new KeyValuePair<string,object>(TemperatureNames.ROOM_REFERENCE, CreateRestrictedFloat(20f, 18, 25, 0.5f)),
                        new KeyValuePair<string,object>(TemperatureNames.ROOM_MAX, CreateRestrictedFloat(26, 18f, 30, 0.5f)),
                        new KeyValuePair<string,object>(TemperatureNames.DEVICE_INTAKE_AIR, 22),
                        new KeyValuePair<string,object>(TemperatureNames.INCOMING_AIR, 24),
                        new KeyValuePair<string,object>(TemperatureNames.OUTGOING_AIR, 23),
                        new KeyValuePair<string,object>(TemperatureNames.EXHAUST_AIR, 24),
                        new KeyValuePair<string,object>(TemperatureNames.AFTERBURNER, true),
                    };
        }

        // HUMIDITY

        public static KeyValuePair<string, object>[] HumidityValues()
        {
            // Overall humidity is a random series, while the min and max bounds are adjustable in
            // steps of 1: 40.4 within 30..45 and 55 within 50..70.
            return new[]{
                        new KeyValuePair<string,object>(HumidityNames.OVERALL, FloatMeasurements(1, 35.1f ,65.61f)),
                        new KeyValuePair<string,object>(HumidityNames.MIN, CreateRestrictedFloat(40.4f, 30, 45, 1f)),
                        new KeyValuePair<string,object>(HumidityNames.MAX, CreateRestrictedFloat(55, 50f, 70, 1f)),
                    };
        }

        // RESOVOIR

        public static KeyValuePair<string, object>[] ReservoirValues()
        {
            // Current reservoir temperature is a random 40..60 series; the reference setpoint is
            // 45 within 30..50 in steps of 1.
            return new[]{
                        new KeyValuePair<string,object>(ReservoirNames.CURRENT_TEMPERATURE, FloatMeasurements(1, 40, 60)),
                        new KeyValuePair<string,object>(ReservoirNames.TEMPERATURE_REFERENCE, CreateRestrictedFloat(45, 30, 50, 1))
                    };
        }

        // SENSOR

        public static KeyValuePair<string, object>[] SensorValues()
        {
            return new[]{
                        new KeyValuePair<string,object>(SensorNames.SENSOR_MEASUREMENTS, SensorMeasurements()),
                        new KeyValuePair<string,object>(SensorNames.ZONES, SensorZones())
                    };
        }

        /// <summary>
        /// Unlike the zone-index overload, this keys the series by demo zone id, and each zone's
        /// sensor type sets the value range: CO2 and VOC share 520..1430, while RF uses
        /// 35.1..65.65. A single Random instance feeds every series in the call.
        /// </summary>
        private static FloatMeasurementsTransport SensorMeasurements()
        {
            var result = new FloatMeasurementsTransport();

            result.Measurements = new Dictionary<int, Dictionary<TimeSpanResolution, MeasurementTransport<float>[]>>();

            var zoneNameList = DemoZoneNames();

            Random rnd = new Random();

            foreach (ZoneNameTransport zoneNameTransport in zoneNameList)
            {


                MeasurementTransport<float>[] hourly = null;
                MeasurementTransport<float>[] daily = null;
                MeasurementTransport<float>[] weekly = null;

                switch (zoneNameTransport.Type)
                {
                    case SensorType.CO2:
                        hourly = FloatMeasurements(7, 520f, 1430, TimeSpanResolution.Day, rnd);
                        daily = FloatMeasurements(12, 520f, 1430, TimeSpanResolution.Week, rnd);
                        weekly = FloatMeasurements(28, 520f, 1430, TimeSpanResolution.Month, rnd);
                        break;
                    case SensorType.VOC:
                        hourly = FloatMeasurements(7, 520f, 1430, TimeSpanResolution.Day, rnd);
                        daily = FloatMeasurements(12, 520f, 1430, TimeSpanResolution.Week, rnd);
                        weekly = FloatMeasurements(28, 520f, 1430, TimeSpanResolution.Month, rnd);
                        break;
                    case SensorType.RF:
                        hourly = FloatMeasurements(7, 35.1f, 65.65f, TimeSpanResolution.Day, rnd);
                        daily = FloatMeasurements(12, 35.1f, 65.65f, TimeSpanResolution.Week, rnd);
                        weekly = FloatMeasurements(28, 35.1f, 65.65f, TimeSpanResolution.Month, rnd);
                        break;
                    // Any other sensor type leaves all three arrays null, and those null arrays
                    // are still added to the dictionary below.
                    default:
                        break;
                }

                var res = new Dictionary<TimeSpanResolution, MeasurementTransport<float>[]>();
                res.Add(TimeSpanResolution.Day, hourly);
                res.Add(TimeSpanResolution.Week, daily);
                res.Add(TimeSpanResolution.Month, weekly);

                result.Measurements.Add(zoneNameTransport.Id, res);
            }

            return result;
        }

        /// <summary>
        /// Builds one sensor array per demo zone, keyed by the same zone ids that
        /// SensorMeasurements uses.
        /// </summary>
        private static ZonesTransport SensorZones()
        {
            var result = new ZonesTransport();

            result.Sensors = new Dictionary<int, SensorArrayTransport>();

            // Each zone is graded randomly as Optimal or Average for its own sensor type only; the
            // other quality fields stay unset.
            var qualities = new List<Quality>() { Quality.Optimal, Quality.Average };
            var rnd = new Random();

            var zoneNameList = DemoZoneNames();
            foreach (var zoneNameTransport in zoneNameList)
            {
                SensorArrayTransport sensorArrayTransport = new SensorArrayTransport();

                switch (zoneNameTransport.Type)
                {
                    case SensorType.CO2:
                        sensorArrayTransport.AirQuality = qualities[rnd.Next(qualities.Count)];
                        break;
                    case SensorType.VOC:
                        sensorArrayTransport.Smells = qualities[rnd.Next(qualities.Count)];
                        break;
                    case SensorType.RF:
                        sensorArrayTransport.RelativeHumidity = qualities[rnd.Next(qualities.Count)];
                        break;
                    default:
                        break;
                }
                result.Sensors.Add(zoneNameTransport.Id, sensorArrayTransport);
            }

            return result;
        }

        public static KeyValuePair<string, object>[] SettingsWSValues()
        {
            return new[]{
                new KeyValuePair<string,object>(SettingNames.DEVICE_DESIGNATION, "Dratelio WS 170"),
                        new KeyValuePair<string,object>(SettingNames.DEVICE_TYPE, DeviceType.WS),
                        new KeyValuePair<string,object>(SettingNames.EMAIL, "info@vendor.example"),
                        new KeyValuePair<string,object>(SettingNames.SERVICE_HOTLINE, "+490000 0000"),
                        new KeyValuePair<string,object>(SettingNames.SERIAL_NUMBER, "430-1237-1234"),
                        new KeyValuePair<string,object>(SettingNames.CUSTOMER_ADDRESS, "Jane Doe\nSample Street 1\n00000 Sampletown"),
                        new KeyValuePair<string,object>(SettingNames.EXTERNAL_MANUAL_URL, "http://www.google.de"),
                        new KeyValuePair<string,object>(SettingNames.ZONE_NAMES, DemoZoneNames()),
                    };
        }

        /// <summary>
        /// LoadDemoData picks this only for PHK devices. It differs from the WS settings only in
        /// designation and device type, and both take a fresh zone list from DemoZoneNames.
        /// </summary>
        public static KeyValuePair<string, object>[] SettingsPHKValues()
        {
            return new[]{
                        new KeyValuePair<string,object>(SettingNames.DEVICE_DESIGNATION, "Dratelio PHK 180"),
                        new KeyValuePair<string,object>(SettingNames.DEVICE_TYPE, DeviceType.PHK),
                        new KeyValuePair<string,object>(SettingNames.EMAIL, "info@vendor.example"),
                        new KeyValuePair<string,object>(SettingNames.SERVICE_HOTLINE, "+490000 0000"),
                        new KeyValuePair<string,object>(SettingNames.SERIAL_NUMBER, "430-1237-1234"),
                        new KeyValuePair<string,object>(SettingNames.CUSTOMER_ADDRESS, "Jane Doe\nSample Street 1\n00000 Sampletown"),
                        new KeyValuePair<string,object>(SettingNames.EXTERNAL_MANUAL_URL, "http://www.google.de"),
                        new KeyValuePair<string,object>(SettingNames.ZONE_NAMES, DemoZoneNames()),
                    };
        }

        /// <summary>
        /// Four zones with ids 0 to 3, of types CO2, VOC, CO2 and RF. A new list is built on every
        /// call, so no caller shares the instances with another.
        /// </summary>
        private static IEnumerable<ZoneNameTransport> DemoZoneNames()
        {
            var zoneNameList = new List<ZoneNameTransport>();

            zoneNameList.Add(new ZoneNameTransport() { Id = 0, Name = "zone.1", NameValue = "2", Type = SensorType.CO2 });
            zoneNameList.Add(new ZoneNameTransport() { Id = 1, Name = "zone.2", NameValue = "3", Type = SensorType.VOC });
            zoneNameList.Add(new ZoneNameTransport() { Id = 2, Name = "zone.3", NameValue = "4", Type = SensorType.CO2 });
            zoneNameList.Add(new ZoneNameTransport() { Id = 3, Name = "zone.4", NameValue = "5", Type = SensorType.RF });
            return zoneNameList;
        }

        /// <summary>
        /// Two warnings, the second stamped one hour earlier. These use UTC, while the measurement
        /// series use local time.
        /// </summary>
        public static KeyValuePair<string, object>[] DemoWarnings()
        {
            return new[]
            {
                new KeyValuePair<string,object>(WarningNames.WARNINGS, new List<WarningTransport>() {
                        new WarningTransport() { Id = "1", Title = "Warning 1", Text = "You need to dismiss this message explicitly to continue using the app.", Timestamp = DateTime.UtcNow },
                        new WarningTransport() { Id = "1", Title = "Warning 2", Text = "Just as before, you need to dismiss this message explicitly to continue using the app.", Timestamp = DateTime.UtcNow.AddHours(-1) }
                    }),
            };
        }

        /// <summary>
        /// The range goes through the constructor, and the object initializer then sets step and
        /// actual value.
        /// </summary>
        private static RestrictedFloatTransport CreateRestrictedFloat(float value, float min, float max, float step)
        {
            return new RestrictedFloatTransport(min, max)
            {
                Step = step,
                Actual = value
            };
        }

        /// <summary>
        /// Shorthand that defaults to four zones.
        /// </summary>
        private static FloatMeasurementsTransport FloatMeasurements(float min, float max)
        {
            return FloatMeasurements(4, min, max);
        }

        /// <summary>
        /// Zones are keyed by index 0..zones-1, each holding a Day series of 7 points, a Week
        /// series of 12 and a Month series of 28, all drawn from one Random. A zero or negative
        /// zone count returns an empty dictionary rather than null.
        /// </summary>
        private static FloatMeasurementsTransport FloatMeasurements(int zones, float min, float max)
        {
            var result = new FloatMeasurementsTransport();

            result.Measurements = new Dictionary<int, Dictionary<TimeSpanResolution, MeasurementTransport<float>[]>>();

            if (zones <= 0)
            {
                return result;
            }

            var rnd = new Random();

            for (var i = 0; i < zones; i++)
            {
                var hourly = FloatMeasurements(7, min, max, TimeSpanResolution.Day, rnd);
                var daily = FloatMeasurements(12, min, max, TimeSpanResolution.Week, rnd);
                var weekly = FloatMeasurements(28, min, max, TimeSpanResolution.Month, rnd);

                var res = new Dictionary<TimeSpanResolution, MeasurementTransport<float>[]>();
                res.Add(TimeSpanResolution.Day, hourly);
                res.Add(TimeSpanResolution.Week, daily);
                res.Add(TimeSpanResolution.Month, weekly);

                result.Measurements.Add(i, res);
            }

            return result;
        }

        /// <summary>
        /// Walks i from count-1 down to 0, so the first element is the oldest and the last carries
        /// the current time. Each value is min plus NextDouble times the range. NextDouble lies in
        /// [0, 1), so values fall in [min, max): with min 80, max 98 and a draw of 0.5, the value
        /// is 89.
        /// </summary>
        private static MeasurementTransport<float>[] FloatMeasurements(int count, float minValue, float maxValue, TimeSpanResolution res, Random r)
        {
            var result = new List<MeasurementTransport<float>>();
            for (int i = count - 1; i >= 0; i--)
            {
                var value = new MeasurementTransport<float>();

                var range = maxValue - minValue;
                var rndDbl = r.NextDouble();
                var val = minValue + (rndDbl * range);

                value.Value = (float)val;
                value.Timestamp = Timestamp(res, count, i);

                result.Add(value);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Spreads the points over a window slightly longer than the resolution (26 hours for Day,
        /// 8 days for Week, 31 days for Month, 372 days for Year) and steps back i intervals. The
        /// interval uses integer division: Day with count 7 gives 1560/7 = 222 minutes, so i = 6
        /// lands 1332 minutes before now, and Month with count 28 gives 44640/28 = 1594 minutes.
        /// Any unlisted resolution gets the current time.
        /// </summary>
        private static DateTime Timestamp(TimeSpanResolution res, int count, int i)
        {
            var result = DateTime.Now;
            switch (res)
            {
                case TimeSpanResolution.Day:
                    result = result.AddMinutes(-(60 * 26 / count) * i);
                    break;
                case TimeSpanResolution.Week:
                    result = result.AddMinutes(-(60 * 24 * 8 / count) * i);
                    break;
                case TimeSpanResolution.Month:
                    result = result.AddMinutes(-(60 * 24 * 31 / count) * i);
                    break;
                case TimeSpanResolution.Year:
                    result = result.AddMinutes(-(60 * 24 * 31 * 12 / count) * i);
                    break;
            }
            return result;
        }
    }
}
