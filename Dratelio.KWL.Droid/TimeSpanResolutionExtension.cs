using System;
using Android.Content;
using Android.App;

namespace Dratelio.KWL.Droid
{
    public static class TimeSpanResolutionExtension
    {
        /// <summary>
        /// Returns null for any resolution other than Week, Day, Hour and Minute, so a new
        /// resolution needs a case here and a string resource.
        /// </summary>
        internal static string Name(this Dratelio.KWL.Core.TimeSpanResolution timeSpanResolution, Activity context)
        {
            string name = null;

            switch (timeSpanResolution)
            {
                case Dratelio.KWL.Core.TimeSpanResolution.Week:
                    name = context.GetString(Resource.String.statistics_chart_timespan_week);
                    break;
                case Dratelio.KWL.Core.TimeSpanResolution.Day:
                    name = context.GetString(Resource.String.statistics_chart_timespan_day);
                    break;
                case Dratelio.KWL.Core.TimeSpanResolution.Hour:
                    name = context.GetString(Resource.String.statistics_chart_timespan_hour);
                    break;
                case Dratelio.KWL.Core.TimeSpanResolution.Minute:
                    name = context.GetString(Resource.String.statistics_chart_timespan_minute);
                    break;
            }
     
            return name;
        }
    }
}
