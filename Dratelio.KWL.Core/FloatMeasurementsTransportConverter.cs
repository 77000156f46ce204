/*
 * Maps float measurements between FloatMeasurements and FloatMeasurementsTransport. Each cell of
 * the domain table is keyed by an int row and a TimeSpanResolution column. On the transport side
 * the same data sits in nested dictionaries of arrays. Current and Realtime are copied unchanged
 * in both directions, and cells whose sequence is null or empty are dropped. The two directions
 * treat an empty table differently: forward yields null, and back yields an empty table.
 */
using System.Collections.Generic;
using System.Linq;

namespace Dratelio.KWL.Core
{
    class FloatMeasurementsTransportConverter : IConverter<FloatMeasurements, FloatMeasurementsTransport> 
    {
        /// <summary>
        /// value must not be null, because its Measurements, Current and Realtime are read
        /// directly.
        /// </summary>
        public FloatMeasurementsTransport ConvertForth(FloatMeasurements value)
        {
            return new FloatMeasurementsTransport
            {
                Measurements = ConvertMeasurementsForth(value.Measurements),
                Current = value.Current,
                Realtime = value.Realtime
            };
        }

        public FloatMeasurements ConvertBack(FloatMeasurementsTransport value)
        {
            return new FloatMeasurements
            {
                Measurements = ConvertMeasurementsBack(value.Measurements),
                Current = value.Current,
                Realtime = value.Realtime
            };
        }

        private Dictionary<int, Dictionary<TimeSpanResolution, MeasurementTransport<float>[]>> ConvertMeasurementsForth(Table<int, TimeSpanResolution, IEnumerable<Measurement<float>>> measurements)
        {
            // A null or empty table becomes null rather than an empty dictionary;
            // ConvertMeasurementsBack turns that null into an empty table again.
            if (measurements == null || measurements.Count() <= 0)
            {
                return null;
            }

            var transportMeasurements = new Table<int, TimeSpanResolution, MeasurementTransport<float>[]>();
            foreach (var cell in measurements)
            {
                // Empty cells are skipped. For example, a table with row 0 holding three readings
                // and row 1 holding none yields a dictionary with only key 0.
                if (cell.Value != null && cell.Value.Count() > 0)
                {
                    // ToArray runs the projection here, so the transport holds fixed arrays of
                    // converted readings.
                    transportMeasurements.Add(cell.Row, cell.Column, cell.Value.Select(item => ConvertMeasurementForth(item)).ToArray());
                }
            }

            // The row-by-column table is flattened into the nested row → column → array
            // dictionaries that the transport type declares.
            return transportMeasurements.ToDictionary();
        }

        private MeasurementTransport<float> ConvertMeasurementForth(Measurement<float> measurement)
        {
            return new MeasurementTransport<float>
            {
                Timestamp = measurement.Timestamp,
                Value = measurement.Value
            };
        }

        private Table<int, TimeSpanResolution, IEnumerable<Measurement<float>>> ConvertMeasurementsBack(Dictionary<int, Dictionary<TimeSpanResolution, MeasurementTransport<float>[]>> measurements)
        {
            if (measurements == null || measurements.Count() <= 0)
            {
                // An empty table is returned rather than null, so FloatMeasurements.Measurements
                // is never null after ConvertBack.
                return new Table<int, TimeSpanResolution, IEnumerable<Measurement<float>>>();
            }
            
            // The nested dictionaries are loaded into a Table so they can be walked cell by cell
            // with Row and Column.
            var transportMeasurements = new Table<int, TimeSpanResolution, MeasurementTransport<float>[]>(measurements);
            var measureMeasurements = new Table<int, TimeSpanResolution, IEnumerable<Measurement<float>>>();

            foreach (var cell in transportMeasurements)
            {
                // Null or empty arrays are skipped, matching the forward direction.
                if (cell.Value == null || cell.Value.Length == 0)
                {
                    continue;
                }

                // Unlike the forward direction, this passes a deferred Select, not an array.
                measureMeasurements.Add(cell.Row, cell.Column, cell.Value.Select(measurement => ConvertMeasurementBack(measurement)));
            }

            return measureMeasurements;
        }

        private Measurement<float> ConvertMeasurementBack(MeasurementTransport<float> measurement)
        {
            return new Measurement<float>
            {
                Timestamp = measurement.Timestamp,
                Value = measurement.Value
            };
        }
    }
}
