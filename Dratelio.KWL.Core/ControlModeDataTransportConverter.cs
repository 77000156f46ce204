/*
 * Copies ControlModeData to and from its JSON transport shape, walking the nested tree of
 * configuration, time units and periods with one private helper per level in each direction.
 * Scalar and enum fields are copied as they are. A null configuration maps to null, and a null or
 * empty unit or period array maps to null rather than to an empty array, so an empty list does not
 * come back empty. Null entries inside the arrays are dropped in both directions. Neither public
 * method checks its argument for null.
 */
using System.Linq;

using Prinemex.PCL.Core.Database;

namespace Dratelio.KWL.Core
{
    internal class ControlModeDataTransportConverter : IConverter<ControlModeData, ControlModeDataTransport>
    {
        public ControlModeDataTransport ConvertForth(ControlModeData value)
        {
            // A null value is not checked here and fails on the first property read.
            return new ControlModeDataTransport
            {
                AvailableControlModes = value.AvailableControlModes != null ? value.AvailableControlModes.ToArray() : null,
                ControlMode =  value.ControlMode,
                AutoTimeConfiguration = ConvertConfigurationForth(value.AutoTimeConfiguration)
            };
        }

        private AutoTimeConfigurationTransport ConvertConfigurationForth(AutoTimeConfiguration configuration)
        {
            if (configuration == null)
            {
                return null;
            }

            return new AutoTimeConfigurationTransport
            {
                Individual = configuration.Individual,
                IndividualFerien = configuration.IndividualFerien,
                FerienStart = configuration.FerienStart,
                FerienEnd = configuration.FerienEnd,
                TimeConfigurations = ConvertTimesForth(configuration.TimeConfigurations)
            };
        }

        private AutoTimeConfigurationTimeUnitTransport[] ConvertTimesForth(AutoTimeConfigurationTimeUnit[] times)
        {
            // An empty array yields null, but an array holding only nulls passes this check and
            // yields an empty array after filtering.
            if (times == null || times.Count() <= 0)
            {
                return null;
            }

            // Filtering nulls shifts positions: [a, null, b] becomes [a', b'], so b moves from
            // index 2 to index 1.
            return times
                        .Where(item => item != null)
                        .Select(item => ConvertTimeForth(item))
                        .ToArray();
        }

        private AutoTimeConfigurationTimeUnitTransport ConvertTimeForth(AutoTimeConfigurationTimeUnit time)
        {
            return new AutoTimeConfigurationTimeUnitTransport
            {
                Enabled = time.Enabled,
                PeriodConfigurations = ConvertPeriodsForth(time.PeriodConfigurations)
            };
        }

        /// <summary>
        /// Accepts any sequence; Count() and the query each enumerate it, so a lazy source is
        /// walked twice.
        /// </summary>
        private AutoTimeConfigurationPeriodUnitTransport[] ConvertPeriodsForth(System.Collections.Generic.IEnumerable<AutoTimeConfigurationPeriodUnit> periods)
        {
            if (periods == null || periods.Count() <= 0)
            {
                return null;
            }

            return periods
                        .Where(item => item != null)
                        .Select(item => ConvertPeriodForth(item))
                        .ToArray();
        }

        private AutoTimeConfigurationPeriodUnitTransport ConvertPeriodForth(AutoTimeConfigurationPeriodUnit period)
        {
            return new AutoTimeConfigurationPeriodUnitTransport
            {
                Start = period.Start,
                End = period.End,
                HideEnd = period.HideEnd,
                VentilationLevel = period.VentilationLevel
            };
        }

        public ControlModeData ConvertBack(ControlModeDataTransport value)
        {
            // The available modes are assigned straight from the transport, without the ToArray
            // copy used in ConvertForth.
            return new ControlModeData
            {
                AvailableControlModes = value.AvailableControlModes,
                ControlMode = value.ControlMode,
                AutoTimeConfiguration = ConvertConfigurationBack(value.AutoTimeConfiguration)                
            };
        }

        /// <summary>
        /// Null in gives null out, so a payload without a configuration clears it on the domain
        /// side.
        /// </summary>
        private AutoTimeConfiguration ConvertConfigurationBack(AutoTimeConfigurationTransport configuration)
        {
            if (configuration == null)
            {
                return null;
            }

            return new AutoTimeConfiguration
            {
                Individual = configuration.Individual,
                IndividualFerien = configuration.IndividualFerien,
                FerienEnd = configuration.FerienEnd,
                FerienStart = configuration.FerienStart,
                TimeConfigurations = ConvertTimesBack(configuration.TimeConfigurations)
            };
        }

        private AutoTimeConfigurationTimeUnit[] ConvertTimesBack(AutoTimeConfigurationTimeUnitTransport[] times)
        {
            // Same rule as on the way out: null or empty gives null, and null entries are removed
            // below.
            if (times == null || times.Count() <= 0)
            {
                return null;
            }

            return times
                .Where(item => item != null)
                .Select(item => ConvertTimeBack(item))
                .ToArray();
        }

        private AutoTimeConfigurationTimeUnit ConvertTimeBack(AutoTimeConfigurationTimeUnitTransport time)
        {
            return new AutoTimeConfigurationTimeUnit
            {
                Enabled = time.Enabled,
                PeriodConfigurations = ConvertPeriodsBack(time.PeriodConfigurations)
            };
        }

        private AutoTimeConfigurationPeriodUnit[] ConvertPeriodsBack(AutoTimeConfigurationPeriodUnitTransport[] periods)
        {
            // An empty periods array from the JSON becomes null on the domain object.
            if (periods == null || periods.Count() <= 0)
            {
                return null;
            }

            return periods
                .Where(item => item != null)
                .Select(item => ConvertPeriodBack(item))
                .ToArray();
        }

        private AutoTimeConfigurationPeriodUnit ConvertPeriodBack(AutoTimeConfigurationPeriodUnitTransport period)
        {
            return new AutoTimeConfigurationPeriodUnit
            {
                Start = period.Start,
                End = period.End,
                HideEnd = period.HideEnd,
                VentilationLevel = period.VentilationLevel
            };
        }
    }
}
