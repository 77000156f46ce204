namespace Prinemex.PCL.Core.Utils
{
    /// <summary>
    /// Path helpers on plain strings; both '/' and '\' count as separators.
    /// </summary>
    public static class StringExtensions
    {
        private static readonly char[] SEPARATORS = { '/', '\\' };

        /// <summary>
        /// The text after the last separator, or the whole string if there is none.
        /// </summary>
        public static string LastPathComponent(this string path)
        {
            return path.Substring(path.LastIndexOfAny(SEPARATORS) + 1);
        }

        /// <summary>
        /// Joins the path and the component with exactly one separator.
        /// </summary>
        public static string AddPathComponent(this string path, string component)
        {
            return path.TrimEnd(SEPARATORS) + "/" + component.TrimStart(SEPARATORS);
        }
    }
}
