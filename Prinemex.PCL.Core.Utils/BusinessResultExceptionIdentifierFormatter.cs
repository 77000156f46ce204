/*
 * Builds a short identifier for an exception from a per-type registry. Callers register a category
 * code and a formatter for an exception type. Format then joins the category and the formatter's
 * output with a dot. Lookup uses the exact runtime type, so subclasses of a registered type are
 * not matched.
 */
using System;
using System.Collections.Generic;

namespace Prinemex.PCL.Core.Utils
{
    public static class BusinessResultExceptionIdentifierFormatter
    {
        private static readonly string IDENTIFIER_FORMAT = "{0}.{1}";

        private static readonly IDictionary<Type, IdentifierData> IDENTIFIER_FORMATTERS = 
            new Dictionary<Type, IdentifierData>();

        public static void RegisterIdentifierFormatter<E>(Type type, string code, Func<E, string> formatter) 
            where E : Exception
        {
            // Registering the same type again replaces the earlier entry, because Add would throw
            // on a duplicate key.
            if (IDENTIFIER_FORMATTERS.ContainsKey (type)) {
                IDENTIFIER_FORMATTERS.Remove (type);
            }

            IDENTIFIER_FORMATTERS.Add (type, new IdentifierData {
                Category = code,
                Formatter = (exception) => formatter.Invoke((E)exception)
            });
        }

        public static string Format (Exception exception)
        {
            if (exception != null && IDENTIFIER_FORMATTERS.ContainsKey (exception.GetType ())) {
                var data = IDENTIFIER_FORMATTERS [exception.GetType ()];
                return string.Format (
                    IDENTIFIER_FORMAT, 
                    data.Category, 
                    data.Formatter.Invoke (exception)
                );
            }

            // Returned for a null exception or an unregistered type.
            return "Unknown";
        }

        private class IdentifierData
        {
            public string Category;
            public Func<Exception, string> Formatter;
        }
    }
}
