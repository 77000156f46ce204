/*
 * Copies a Warning to and from its transport form field by field; EnumerableTransportConverter
 * calls it once per list element.
 */
using System;

namespace Dratelio.KWL.Core
{
    internal class WarningTransportConverter : IConverter<Warning, WarningTransport>
    {
        /// <summary>
        /// A null warning throws NullReferenceException, because its fields are read without a
        /// check.
        /// </summary>
        public WarningTransport ConvertForth(Warning warning)
        {
            return new WarningTransport()
            {
                Id = warning.Id,
                Title = warning.Title,
                Text = warning.Text,
                Timestamp = warning.Timestamp,
                Type = warning.Type
            };
        }

        /// <summary>
        /// Builds a new Warning from the transport; a null transport throws NullReferenceException
        /// in the same way.
        /// </summary>
        public Warning ConvertBack(WarningTransport transport)
        {
            return new Warning()
            {
                Id = transport.Id,
                Title = transport.Title,
                Text = transport.Text,
                Timestamp = transport.Timestamp,
                Type = transport.Type
            };
        }
    }
}
