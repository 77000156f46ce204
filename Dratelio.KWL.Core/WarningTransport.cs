/*
 * Mirrors Warning field for field, with public setters so it can be serialized.
 */
using System;

namespace Dratelio.KWL.Core
{
    internal class WarningTransport
    {
        public string Id { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        public DateTime Timestamp { get; set; }

        public WarningType Type { get; set; }
    }
}
