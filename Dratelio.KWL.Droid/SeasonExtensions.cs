using System;
using Android.Content;
using Android.App;
using Dratelio.KWL.Core;

namespace Dratelio.KWL.Droid
{
    public static class SeasonExtensions
    {
        /// <summary>
        /// Winter maps to the season2 string and Summer to season1, so the resource numbers follow
        /// the order of AllSeasons rather than the order of the switch.
        /// </summary>
        public static string Name(this Season season, Activity context)
        {
            string name = null;
            switch (season)
            {
                case Season.Winter:
                    name = context.GetString(Resource.String.device_info_season2);
                    break;
                case Season.Summer:
                    name = context.GetString(Resource.String.device_info_season1);
                    break;
            }
            return name;
        }

        /// <summary>
        /// Summer comes first, and a new array is built on each call so callers can change it
        /// without side effects.
        /// </summary>
        public static Season[] AllSeasons()
        {
            return new Season[] { Season.Summer, Season.Winter };
        }
    }
}
