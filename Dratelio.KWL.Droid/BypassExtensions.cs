/*
 * Turns a Bypass value into a localized status label from the given Activity's string resources,
 * with Closed read as the off string and Open as the on string.
 */
using System;
using Android.Content;
using Android.App;
using Dratelio.KWL.Core;

namespace Dratelio.KWL.Droid
{
    public static class BypassExtensions
    {
        /// <summary>
        /// Returns null for any value other than Closed and Open.
        /// </summary>
        public static string Name(this Bypass bypass, Activity context)
        {
            string name = null;

            // No default case, so unmatched values keep the null start value.
            switch (bypass)
            {
                case Bypass.Closed:
                    name = context.GetString(Resource.String.bypass_status_off);
                    break;
                case Bypass.Open:
                    name = context.GetString(Resource.String.bypass_status_on);
                    break;
            }

            return name;
        }
    }
}
