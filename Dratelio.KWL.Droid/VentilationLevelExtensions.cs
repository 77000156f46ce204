/*
 * Converts VentilationLevel values for display: ShortName gives a one-character label, Lvl a
 * number, and Name a localized resource string, each chosen by a switch with no default. AllLevels
 * lists the five levels None to Level4, which are the levels that ShortName and Lvl both cover.
 */
using System;
using Android.Content;
using Android.App;
using Dratelio.KWL.Core;

namespace Dratelio.KWL.Droid
{
    public static class VentilationLevelExtensions
    {
        /// <summary>
        /// Only covers None to Level4; every other level gives null, while Name also covers Level5
        /// to Level11.
        /// </summary>
        public static string ShortName(this VentilationLevel level)
        {
            string name = null;

            switch (level)
            {
                case VentilationLevel.None:
                    // None shows as a dash rather than a digit, while Lvl gives it 0.
                    name = "-";
                    break;
                case VentilationLevel.Level1:
                    name = "1";
                    break;
                case VentilationLevel.Level2:
                    name = "2";
                    break;
                case VentilationLevel.Level3:
                    name = "3";
                    break;
                case VentilationLevel.Level4:
                    name = "4";
                    break;
            }

            return name;
        }

        /// <summary>
        /// Every level outside None to Level4 falls through as 0, the same number as None, so Level10
        /// or Level11 cannot be told apart from None by this value.
        /// </summary>
        public static int Lvl (this VentilationLevel level) {
            // Starts at 0, so any level without a case returns 0 rather than failing.
            int lvl1 = 0;
            switch (level) {
                case VentilationLevel.None:
                    lvl1 = 0;
                    break;
                case VentilationLevel.Level1:
                    lvl1 = 1;
                    break;
                case VentilationLevel.Level2:
                    lvl1 = 2;
                    break;
                case VentilationLevel.Level3:
                    lvl1 = 3;
                    break;
                case VentilationLevel.Level4:
                    lvl1 = 4;
                    break;
            }
            return lvl1;
        }


        /// <summary>
        /// Reads the Activity's resources only for a matched level. None uses the off string,
        /// Level1 to Level11 use their numbered strings, and any other value returns null.
        /// </summary>
        public static string Name(this VentilationLevel level, Activity context)
        {
            string name = null;

            switch (level)
            {
                case VentilationLevel.None:
                    name = context.GetString(Resource.String.filter_change_stage_level_off);
                    break;
                case VentilationLevel.Level1:
                    name = context.GetString(Resource.String.filter_change_stage_level_1);
                    break;
                case VentilationLevel.Level2:
                    name = context.GetString(Resource.String.filter_change_stage_level_2);
                    break;
                case VentilationLevel.Level3:
                    name = context.GetString(Resource.String.filter_change_stage_level_3);
                    break;
                case VentilationLevel.Level4:
                    name = context.GetString(Resource.String.filter_change_stage_level_4);
                    break;
                case VentilationLevel.Level5:
                    name = context.GetString(Resource.String.filter_change_stage_level_5);
                    break;
                case VentilationLevel.Level6:
                    name = context.GetString(Resource.String.filter_change_stage_level_6);
                    break;
                case VentilationLevel.Level7:
                    name = context.GetString(Resource.String.filter_change_stage_level_7);
                    break;
                case VentilationLevel.Level8:
                    name = context.GetString(Resource.String.filter_change_stage_level_8);
                    break;
                case VentilationLevel.Level9:
                    name = context.GetString(Resource.String.filter_change_stage_level_9);
                    break;
                // Level10 and Level11 use the level_10 and level_11 strings, one after the other
                // after Level9.
                case VentilationLevel.Level10:
                    name = context.GetString(Resource.String.filter_change_stage_level_10);
                    break;
                case VentilationLevel.Level11:
                    name = context.GetString(Resource.String.filter_change_stage_level_11);
                    break;

            }

            return name;
        }

        /// <summary>
        /// Returns a new array on each call, in ascending order, so callers may change it freely.
        /// The index of each entry equals its Lvl value: index 3 is Level3, whose Lvl is 3.
        /// </summary>
        public static VentilationLevel[] AllLevels()
        {
            return new VentilationLevel[] { VentilationLevel.None, VentilationLevel.Level1, VentilationLevel.Level2, VentilationLevel.Level3, VentilationLevel.Level4 };
        }
    }
}
