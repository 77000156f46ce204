/*
 * JSON shapes for a control-mode payload, with each property bound to a fixed JSON name through
 * Newtonsoft attributes. The top level carries the available modes, the selected mode and an
 * auto-time configuration. That configuration holds two flags, a start and end time and an array
 * of time units; each unit has an enabled flag and an array of periods with start, end, a hide-end
 * flag and a ventilation level.
 */
using System;

using Newtonsoft.Json;

namespace Dratelio.KWL.Core
{
    internal class ControlModeDataTransport
    {
        [JsonProperty("available")]
        public ControlMode[] AvailableControlModes { get; set; }

        [JsonProperty("mode")]
        public ControlMode ControlMode { get; set; }

        [JsonProperty("configuration")]
        public AutoTimeConfigurationTransport AutoTimeConfiguration { get; set; }
    }

    internal class AutoTimeConfigurationTransport
    {
        [JsonProperty("individual")]
        public bool Individual { get; set; }

        [JsonProperty("individualFerien")]
        public bool IndividualFerien { get; set; }

        /// <summary>
        /// DateTime is not nullable, so a start or end missing from the JSON stays at
        /// default(DateTime) instead of null.
        /// </summary>
        [JsonProperty("ferienStart")]
        public DateTime FerienStart { get; set; }

        [JsonProperty("ferienEnd")]
        public DateTime FerienEnd { get; set; }

        [JsonProperty("times")]
        public AutoTimeConfigurationTimeUnitTransport[] TimeConfigurations { get; set; }
    }

    internal class AutoTimeConfigurationPeriodUnitTransport
    {
        [JsonProperty("start")]
        public DateTime Start { get; set; }

        [JsonProperty("end")]
        public DateTime End { get; set; }

        [JsonProperty("hideEnd")]
        public bool HideEnd { get; set; }

        [JsonProperty("level")]
        public VentilationLevel VentilationLevel { get; set; }
    }

    internal class AutoTimeConfigurationTimeUnitTransport
    {
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }

        [JsonProperty("periods")]
        public AutoTimeConfigurationPeriodUnitTransport[] PeriodConfigurations { get; set; }
    }
}
