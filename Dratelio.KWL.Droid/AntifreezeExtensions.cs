/*
 * Turns an Antifreeze value into a localized label from the given Activity's string resources:
 * Inactive reads antifreeze1 and Active reads antifreeze2.
 */
using System;
using Android.Content;
using Android.App;
using Dratelio.KWL.Core;

namespace Dratelio.KWL.Droid
{
    public static class AntifreezeExtensions
    {
        /// <summary>
        /// Returns null for any value other than Inactive and Active.
        /// </summary>
        public static string Name(this Antifreeze antifreeze, Activity context)
        {
            string name = null;
            // The Activity is only read inside a matching case, so other values return null
            // without touching it.
            switch (antifreeze)
            {
                case Antifreeze.Inactive:
                    name = context.GetString(Resource.String.antifreeze1);
                    break;
                case Antifreeze.Active:
                    name = context.GetString(Resource.String.antifreeze2);
                    break;
            }
            return name;
        }
    }
}
