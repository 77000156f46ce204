using System;

namespace Dratelio.KWL.Droid.Extensions
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Rounds to nearest minutes.
        /// </summary>
        /// <returns>The to nearest minutes.</returns>
        /// <param name="input">Input.</param>
        /// <param name="minutes">Minutes.</param>
        public static TimeSpan RoundToNearestMinutes(this TimeSpan input, int minutes)
        {
            // Half the step is added, then the result is cut down to a whole minute. The half uses
            // integer division, so for odd steps it rounds down, and any seconds are dropped.
            var totalMinutes = (int)(input + new TimeSpan(0, minutes / 2, 0)).TotalMinutes;
            // Truncating to a multiple of the step gives rounding to the nearest step. Example
            // with a step of 15: 22 min becomes 22+7=29, and 29-14=15 min; 21 min becomes 28, and
            // 28-13=15. A step of 0 throws DivideByZeroException.
            return new TimeSpan(0, totalMinutes - (totalMinutes % minutes), 0);
        }
    }
}
