/*
 * Extension helpers for DateTime that truncate to the start of a month, day or hour, find the
 * matching period ends, format month and year, and convert to Unix seconds. A lookup also returns
 * the resource configuration locale.
 */
using System;
using System.Globalization;
using Android.Content;
using Java.Util;

namespace Dratelio.KWL.Droid 
{
    public static class DateExtensions {
        public static string ToMonthYearString (this DateTime date, Context context) {
            return date.ToString ("y", CultureInfo.CurrentUICulture);
        }
        public static DateTime StartOfMonth (this DateTime theDate) {
            // The result is built from parts, so it has Kind Unspecified, which UnixTime then
            // reads as local time.
            return new DateTime (theDate.Year, theDate.Month, 1, 0, 0, 0);
        }

        public static DateTime EndOfMonth (this DateTime theDate) {
            // Day is at least 1, so one month is always added: 1 March 00:00 and 15 March 10:30
            // both yield 1 April 00:00.
            var monthsToAdd = (theDate.Day > 0 || theDate.Hour > 0 || theDate.Minute > 0 ||
                    theDate.Second > 0 || theDate.Millisecond > 0) ? 1 : 0;
            return new DateTime (theDate.Year, theDate.Month, 1, 0, 0, 0).AddMonths (monthsToAdd);
        }

        public static DateTime StartOfDay (this DateTime theDate) {
            return theDate.Date;
        }
        public static DateTime EndOfDay (this DateTime theDate) {
            // The result is one tick before the next midnight, e.g. 23:59:59.9999999.
            return theDate.Date.AddDays (1).AddTicks (-1);
        }

        public static DateTime StartOfHour (this DateTime theDate) {
            return new DateTime (theDate.Year, theDate.Month, theDate.Day, theDate.Hour, 0, 0);
        }

        public static DateTime EndOfHour (this DateTime theDate) {
            // 10:00:00.000 returns 10:00 and 10:20 returns 11:00; ticks below a millisecond are
            // not checked.
            var hoursToAdd = (theDate.Minute > 0 || theDate.Second > 0 ||
                      theDate.Millisecond > 0) ? 1 : 0;
            return new DateTime (theDate.Year, theDate.Month, theDate.Day, theDate.Hour, 0, 0).AddHours (hoursToAdd);
        }

        public static long UnixTime (this DateTime theDate) {
            return new DateTimeOffset (theDate).ToUnixTimeSeconds ();
        }

        public static Locale GetCurrentLocale(Context context) {
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.N) {
                return context.Resources.Configuration.Locale;
            } else {
                return context.Resources.Configuration.Locale;
            }
        }
    }
}
