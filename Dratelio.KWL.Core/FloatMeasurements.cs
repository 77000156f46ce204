/*
 * Holds a current and a realtime reading plus an internal table of measurement series keyed by
 * zone and time-span resolution. The public members read that table and return empty results, 0 or
 * null when the table or a cell is absent. FloatMeasurementsTransport is the JSON shape of the
 * same data: a nested dictionary of zone, then resolution, then an array of points, built up one
 * point at a time by AddMeasurement.
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

namespace Dratelio.KWL.Core
{
    public class FloatMeasurements
    {
        public float? Current { get; set; }
        public float? Realtime { get; set; }
        /// <summary>
        /// Rows are zones and columns are resolutions; each cell is one series.
        /// </summary>
        internal Table<int, TimeSpanResolution, IEnumerable<Measurement<float>>> Measurements { get; set;}
        public IEnumerable<TimeSpanResolution> AvailableMeasurementTimeSpanResolutions
        {
            get
            {
                if (Measurements == null)
                {
                    return Enumerable.Empty<TimeSpanResolution>();
                }

                // Columns is the union over all zones, so a resolution present in only one zone
                // still appears; the order follows the enum's integer value.
                return Measurements
                    .Columns
                    .OrderBy(item => (int)item);
            }
        }

        public IEnumerable<int> AvailableMeasurementZones
        {
            get
            {
                if (Measurements == null)
                {
                    return Enumerable.Empty<int>();
                }

                // Zones come in the table's key order, not sorted.
                return Measurements
                    .Rows;
            }
        }

        public IEnumerable<Measurement<float>> GetMeasurements(int zone, TimeSpanResolution timespan)
        {
            if (Measurements == null || !Measurements.ContainsCell(zone, timespan))
            {
                return Enumerable.Empty<Measurement<float>>();
            }

            return Measurements.Get(zone, timespan);
        }

        public float GetMeasurementsSum(int zone, TimeSpanResolution timespan)
        {
            var measurements = GetMeasurements(zone, timespan);
            // A missing cell and an empty series both give 0f; values 1.5 and 2.0 sum to 3.5.
            if (measurements.Count() <= 0)
            {
                return 0f;
            }

            return measurements
                .Select(item => item.Value)
                .Sum();
        }

        public Measurement<float> GetLatestMeasurement(int zone)
        {
            // Takes the lowest-numbered resolution found in any zone; the nullable cast lets an
            // empty table give null instead of the enum's default value.
            var timespan = AvailableMeasurementTimeSpanResolutions.Select(item => (TimeSpanResolution?)item).FirstOrDefault();
            if (timespan == null)
            {
                return null;
            }
            
            // If this zone lacks that resolution, the result is null even when the zone has data
            // at other resolutions.
            var measurements = GetMeasurements(zone, timespan.Value);
            if (measurements.Count() <= 0)
            {
                return null;
            }
            
            // Picks the newest point by timestamp whatever the stored order; equal timestamps keep
            // the earlier entry, since the LINQ ordering is stable.
            return measurements
                .OrderByDescending(item => item.Timestamp)
                .FirstOrDefault();
        }
    }

    internal class FloatMeasurementsTransport
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the current.
        /// </summary>
        /// <value>
        /// The current.
        /// </value>
        [JsonProperty("current")]
        public float? Current { get; set; }

        [JsonProperty("realtime")]
        public float? Realtime { get; set; }

        /// <summary>
        /// Gets or sets the measurements.
        /// </summary>
        /// <value>
        /// The measurements.
        /// </value>
        [JsonProperty("measurements")]
        public Dictionary<int, Dictionary<TimeSpanResolution, MeasurementTransport<float>[]>> Measurements { get; set; }

        #endregion

        #region Public Methods

        public void AddMeasurement(int zone, TimeSpanResolution resolution, System.DateTime timestamp, float value)
        {
            // Both dictionary levels are created on first use, so a fresh transport needs no
            // setup.
            if (this.Measurements == null)
            {
                this.Measurements = new Dictionary<int, Dictionary<TimeSpanResolution, MeasurementTransport<float>[]>>();
            }

            if (!this.Measurements.ContainsKey(zone))
            {
                this.Measurements.Add(zone,
                    new Dictionary<TimeSpanResolution, MeasurementTransport<float>[]>());
            }

            if (!this.Measurements[zone].ContainsKey(resolution))
            {
                this.Measurements[zone][resolution] = new MeasurementTransport<float>[]{};
            }

            // The whole series is copied into a new array one item longer on each call; points are
            // appended without sorting, and the same timestamp added twice gives two entries.
            this.Measurements[zone][resolution] = this.Measurements[zone][resolution].Concat(new MeasurementTransport<float>[]
            {
                new MeasurementTransport<float>()
                {
                    Timestamp = timestamp,
                    Value = value
                }
            }).ToArray();
        }

        #endregion
    }
}
