using System.Globalization;

namespace Dratelio.KWL.Droid.Helper
{
    public static class FloatExtensions
    {
        /// <summary>
        /// The number with the given count of decimals, in the user's number format.
        /// </summary>
        public static string LocalizedString(this float value, int decimals)
        {
            return value.ToString("F" + decimals, CultureInfo.CurrentCulture);
        }
    }
}
