/*
 * RestrictedFloat holds a nullable Actual value with optional Min, Max and Step bounds.
 * RestrictedFloatTransport mirrors it for JSON, and the converter copies all four fields in each
 * direction. Nothing here checks Actual against the bounds.
 */
using Newtonsoft.Json;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// Min, Max and Step have internal setters, so code outside this assembly can change only
    /// Actual.
    /// </summary>
    public class RestrictedFloat
    {
        public float? Min { get; internal set; }
        public float? Max { get; internal set; }
        public float? Step { get; internal set; }
        public float? Actual { get; set; }

        public RestrictedFloat() { }
        public RestrictedFloat(float? min, float? max)
        {
            Min = min;
            Max = max;
        }
    }

    public class RestrictedFloatTransport
    {
        /// <summary>
        /// Min, max and step are left out of the JSON when they are null.
        /// </summary>
        [JsonProperty("min", NullValueHandling = NullValueHandling.Ignore)] public float? Min { get; internal set; }
        [JsonProperty("max", NullValueHandling = NullValueHandling.Ignore)] public float? Max { get; internal set; }
        [JsonProperty("step", NullValueHandling = NullValueHandling.Ignore)] public float? Step { get; internal set; }
        /// <summary>
        /// There is no null handling on actual, so an unset value is written as "actual": null.
        /// </summary>
        [JsonProperty("actual")] public float? Actual { get; set; }

        public RestrictedFloatTransport() { }
        public RestrictedFloatTransport(float? min, float? max)
        {
            Min = min;
            Max = max;
        }
    }

    public class RestrictedFloatTransportConverter : IConverter<RestrictedFloat, RestrictedFloatTransport>
    {
        /// <summary>
        /// Null maps to null. The object initializer can set the internal setters because the
        /// converter is in the same assembly.
        /// </summary>
        public RestrictedFloatTransport ConvertForth(RestrictedFloat value)
        {
            if (value == null) return null;
            return new RestrictedFloatTransport
            {
                Min = value.Min,
                Max = value.Max,
                Step = value.Step,
                Actual = value.Actual
            };
        }

        /// <summary>
        /// This mirrors ConvertForth field for field, so a round trip keeps all four values.
        /// </summary>
        public RestrictedFloat ConvertBack(RestrictedFloatTransport value)
        {
            if (value == null) return null;
            return new RestrictedFloat
            {
                Min = value.Min,
                Max = value.Max,
                Step = value.Step,
                Actual = value.Actual
            };
        }
    }
}
