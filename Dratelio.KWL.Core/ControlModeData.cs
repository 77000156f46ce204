using System;
using System.Linq;
using Prinemex.PCL.Core.Utils;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// The control modes the unit offers, the active one and the time program.
    /// </summary>
    public class ControlModeData : IDeepCloneable<ControlModeData>
    {
        public ControlMode[] AvailableControlModes { get; set; }

        public ControlMode ControlMode { get; set; }

        public AutoTimeConfiguration AutoTimeConfiguration { get; set; }

        public ControlModeData DeepClone()
        {
            return new ControlModeData
            {
                AvailableControlModes = AvailableControlModes?.ToArray(),
                ControlMode = ControlMode,
                AutoTimeConfiguration = AutoTimeConfiguration?.DeepClone()
            };
        }
    }

    /// <summary>
    /// The weekly program: entries 0 to 6 are Monday to Sunday; devices with holiday programs
    /// hold the holiday (Ferien) days from entry 7 on.
    /// </summary>
    public class AutoTimeConfiguration
    {
        public bool Individual { get; set; }

        public bool IndividualFerien { get; set; }

        public DateTime FerienStart { get; set; }

        public DateTime FerienEnd { get; set; }

        public AutoTimeConfigurationTimeUnit[] TimeConfigurations { get; set; }

        internal AutoTimeConfiguration DeepClone()
        {
            return new AutoTimeConfiguration
            {
                Individual = Individual,
                IndividualFerien = IndividualFerien,
                FerienStart = FerienStart,
                FerienEnd = FerienEnd,
                TimeConfigurations = TimeConfigurations?.Select(time => time?.DeepClone()).ToArray()
            };
        }
    }

    /// <summary>
    /// One day of the program with its periods.
    /// </summary>
    public class AutoTimeConfigurationTimeUnit
    {
        public bool Enabled { get; set; }

        public AutoTimeConfigurationPeriodUnit[] PeriodConfigurations { get; set; }

        internal AutoTimeConfigurationTimeUnit DeepClone()
        {
            return new AutoTimeConfigurationTimeUnit
            {
                Enabled = Enabled,
                PeriodConfigurations = PeriodConfigurations?.Select(period => period?.DeepClone()).ToArray()
            };
        }
    }

    /// <summary>
    /// One period of a day: from Start to End (only hour and minute count) at a ventilation level.
    /// </summary>
    public class AutoTimeConfigurationPeriodUnit
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public bool HideEnd { get; internal set; }

        public VentilationLevel VentilationLevel { get; set; }

        internal AutoTimeConfigurationPeriodUnit DeepClone()
        {
            return (AutoTimeConfigurationPeriodUnit)MemberwiseClone();
        }
    }
}
