using System;

namespace Dratelio.KWL.Core.Business.Helper
{
	/// <summary>
	/// Helper class to make nice calculations
	/// </summary>
	public class MathHelper
	{
		/// <summary>
		/// Method to calculate a relative timestamp between start and end
		/// </summary>
		/// <param name="measurement"></param>
		/// <param name="start"></param>
		/// <param name="end"></param>
		/// <returns></returns>
		public static float RelativeTimestamp <T>(Measurement<T> measurement, DateTime start, DateTime end)
		{
			// Ticks of the measurement after start; negative if it lies before start.
			long elapsedTicks = measurement.Timestamp.Subtract (start).Ticks;
			long spanTicks = end.Subtract (start).Ticks;
			// Fraction of the span: 0 at start, 1 at end, outside 0..1 beyond them. With a 10 h
			// span and a point 2.5 h in, it gives 0.25. If end equals start, float division gives
			// NaN or infinity, not an exception.
			return (float)elapsedTicks/(float) spanTicks;
		}

		/// <summary>
		/// Method return the exponent to the given value.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static int Magnitude(float value)
		{
			// Number of tenfold steps to bring the value into [0.1, 1) when it is at least 1, or
			// into [1, 10) when it is below 1. Examples: 250 gives 3, 1 gives 1, 0.05 gives -2.
			int magnitude = 0;

			float val = Math.Abs (value);

			// Zero would never leave the multiply loop, so it returns 0 at once.
			if (val == 0) {
				return magnitude;
			}

			if (val >= 1)
			{
				while (val >= 1)
				{
					val /= 10;
					magnitude++;
				}
			}
			else
			{
				while (val < 1)
				{
					val *= 10;
					magnitude--;
				}
			}

			return magnitude;
		}

		/// <summary>
		/// Method to round to the next dividable value [floor]
		/// </summary>
		/// <returns>The floor to dividable.</returns>
		/// <param name="value">Value.</param>
		/// <param name="dividable">Dividable.</param>
		public static float FloorToDividable(float value, float dividable)
		{
			// A zero step would divide by zero, so the value is returned unchanged.
			if (dividable == 0)
			{
				return value;
			}

			// Rounds towards negative infinity: 37 with step 10 gives 30, and -37 gives -40.
			return (float)(Math.Floor((value / dividable)) * dividable);
		}

		/// <summary>
		/// Method to round to the next dividable value [ceil]
		/// </summary>
		/// <returns>The ceil to dividable.</returns>
		/// <param name="value">Value.</param>
		/// <param name="dividable">Dividable.</param>
		public static float CeilToDividable(float value, float dividable)
		{
			// A zero step would divide by zero, so the value is returned unchanged.
			if (dividable == 0)
			{
				return value;
			}

			// Rounds towards positive infinity: 37 with step 10 gives 40, and -37 gives -30.
			return (float)(Math.Ceiling((value / dividable)) * dividable);
		}
	}
}
