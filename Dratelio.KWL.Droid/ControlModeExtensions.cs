/*
 * Turns ControlMode values into localized Android strings. Name gives the display label and
 * Description the help text, each through a switch that reads one string resource per mode from
 * the given activity. SortedControlModes fixes the order in which the modes are listed. A value
 * that matches no case gets null from both lookups, so callers have to expect null.
 */
using System.Collections.Generic;
using Android.App;
using Dratelio.KWL.Core;

namespace Dratelio.KWL.Droid
{
    public static class ControlModeExtensions
    {
        /// <summary>
        /// Returns null for a value that is no mode; Nightly shares the value and name of AutoTime.
        /// </summary>
        public static string Name(this ControlMode controlMode, Activity context)
        {
            // Stays null unless a case matches; a cast such as (ControlMode)99 falls through every
            // case and returns null.
            string name = null;
            switch (controlMode)
            {
                case ControlMode.Off:
                    // GetString resolves the resource in the activity's current locale, so the
                    // label follows the device language.
                    name = context.GetString(Resource.String.control_mode_off);
                    break;
                case ControlMode.Manual:
                    name = context.GetString(Resource.String.control_mode_manual);
                    break;
                case ControlMode.AutoTime:
                    name = context.GetString(Resource.String.control_mode_auto_time);
                    break;
                case ControlMode.AutoSensor:
                    name = context.GetString(Resource.String.control_mode_auto_sensor);
                    break;
                case ControlMode.EcoAirIntake:
                    name = context.GetString(Resource.String.control_mode_eco_air_intake);
                    break;
                case ControlMode.EcoAirExhaust:
                    name = context.GetString(Resource.String.control_mode_eco_air_exhaust);
                    break;
                case ControlMode.WarmWater:
                    name = context.GetString(Resource.String.control_mode_warm_water);
                    break;
                case ControlMode.Holiday:
                    name = context.GetString(Resource.String.control_mode_holiday);
                    break;
                case ControlMode.Accident:
                    name = context.GetString(Resource.String.control_mode_accident);
                    break;
            }
            // The single exit returns either the matched text or null.
            return name;
        }

        /// <summary>
        /// The help text is HTML, meant for Html.FromHtml.
        /// </summary>
        public static string Description(this ControlMode controlMode, Activity context)
        {
            // As in Name, an unmatched value keeps this at null.
            string description = null;
            switch (controlMode)
            {
                case ControlMode.Off:
                    description = context.GetString(Resource.String.control_mode_off_info);
                    break;
                case ControlMode.Manual:
                    description = context.GetString(Resource.String.control_mode_manual_info);
                    break;
                case ControlMode.AutoTime:
                    description = context.GetString(Resource.String.control_mode_auto_time_info);
                    break;
                case ControlMode.AutoSensor:
                    description = context.GetString(Resource.String.control_mode_auto_sensor_info);
                    break;
                case ControlMode.EcoAirIntake:
                    description = context.GetString(Resource.String.control_mode_eco_air_intake_info);
                    break;
                case ControlMode.EcoAirExhaust:
                    description = context.GetString(Resource.String.control_mode_eco_air_exhaust_info);
                    break;
                case ControlMode.WarmWater:
                    description = context.GetString(Resource.String.control_mode_warm_water_info);
                    break;
                case ControlMode.Holiday:
                    // The holiday help text is looked up like every other mode, one resource per
                    // case.
                    description = context.GetString(Resource.String.control_mode_holiday_info);
                    break;
                case ControlMode.Accident:
                    description = context.GetString(Resource.String.control_mode_accident_info);
                    break;
            }
            // Callers passing the result to Html.FromHtml must check for null first.
            return description;
        }

        /// <summary>
        /// The order the modes are listed in; a new array is built on each call.
        /// </summary>
        public static IEnumerable<ControlMode> SortedControlModes()
        {
            // The array lists the nine modes that have their own case; Nightly needs no entry of
            // its own, because its shared value makes it identical to AutoTime.
            return new ControlMode[] { ControlMode.Off, ControlMode.Manual, ControlMode.AutoTime, ControlMode.AutoSensor, ControlMode.EcoAirIntake, ControlMode.EcoAirExhaust, ControlMode.WarmWater, ControlMode.Holiday, ControlMode.Accident };
        }
    }
}
