/*
 * Maps a Quality value to a localized result label from the given Activity's string resources:
 * Optimal reads the good string and Critical the bad string.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.App;
using static Android.Support.V4.Graphics.Drawable.DrawableCompat;

namespace Dratelio.KWL.Droid
{
    public static class QualityExtensions
    {
        /// <summary>
        /// Returns null for any quality other than Optimal and Critical, which the empty default case lets
        /// through.
        /// </summary>
        public static string Name(this Dratelio.KWL.Core.Quality quality, Activity context)
        {
            string name = null;

            // GetString is called only for the two matched values, so for any other value the
            // Activity argument is not used.
            switch (quality)
            {
                case Dratelio.KWL.Core.Quality.Optimal:
                    name = context.GetString(Resource.String.reald_quality_result_good);
                    break;
                case Dratelio.KWL.Core.Quality.Critical:
                    name = context.GetString(Resource.String.reald_quality_result_bad);
                    break;
                default:
                    break;
            }

            return name;
        }

        public static void Color(this Dratelio.KWL.Core.Quality quality)
        {
        }

    }
}
