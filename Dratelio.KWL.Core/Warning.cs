/*
 * Holds one warning and the name of the observable property that holds the warning list.
 */
using System;

namespace Dratelio.KWL.Core
{
    public static class WarningNames
    {
        /// <summary>
        /// WarningsImpl resolves its observable list under this name.
        /// </summary>
        public static readonly string WARNINGS = "Warnings";
    }

    public class Warning
    {
        /// <summary>
        /// The setters are internal, so only code in this assembly, such as the converter, fills a
        /// Warning.
        /// </summary>
        public string Id { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public DateTime Timestamp { get; internal set; }
        public WarningType Type { get; internal set; }
    }
}
