using Dratelio.KWL.Core;
using System;
using System.Collections.Generic;

namespace Dratelio.KWL.Droid.CoreHelper
{

    public partial class DemoData
    {
        /// <summary>
        /// Manual mode, with the automatic modes on offer. The program holds Monday to Sunday
        /// (entries 0 to 6): weekdays level 3 in the morning and evening and level 2 in between,
        /// weekends level 3 all day. The KWLEC270 also holds holiday days (entries 7 to 13) at
        /// level 1, with the holidays starting in 30 days.
        /// </summary>
        private static ControlModeDataTransport ControlModeData(DeviceType type)
        {
            var days = new List<AutoTimeConfigurationTimeUnitTransport>();
            for (var day = 0; day < Constants.MaxAutoTimeConfigurations; day++)
            {
                days.Add(day < 5
                    ? TimeUnit(Period(6, 8, VentilationLevel.Level3), Period(8, 17, VentilationLevel.Level2), Period(17, 22, VentilationLevel.Level3))
                    : TimeUnit(Period(8, 23, VentilationLevel.Level3)));
            }
            if (type == DeviceType.KWLEC270)
            {
                for (var day = 0; day < Constants.MaxAutoTimeConfigurations; day++)
                {
                    days.Add(TimeUnit(Period(7, 22, VentilationLevel.Level1)));
                }
            }

            return new ControlModeDataTransport()
            {
                AvailableControlModes = new[] { ControlMode.Off, ControlMode.Manual, ControlMode.AutoTime, ControlMode.AutoSensor },
                ControlMode = ControlMode.Manual,
                AutoTimeConfiguration = new AutoTimeConfigurationTransport()
                {
                    FerienStart = DateTime.Today.AddDays(30),
                    FerienEnd = DateTime.Today.AddDays(44),
                    TimeConfigurations = days.ToArray()
                }
            };
        }

        private static AutoTimeConfigurationTimeUnitTransport TimeUnit(params AutoTimeConfigurationPeriodUnitTransport[] periods)
        {
            return new AutoTimeConfigurationTimeUnitTransport() { Enabled = true, PeriodConfigurations = periods };
        }

        private static AutoTimeConfigurationPeriodUnitTransport Period(int fromHour, int toHour, VentilationLevel level)
        {
            return new AutoTimeConfigurationPeriodUnitTransport()
            {
                Start = DateTime.Today.AddHours(fromHour),
                End = DateTime.Today.AddHours(toHour),
                VentilationLevel = level
            };
        }
    }
}
