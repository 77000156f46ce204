using System;
using System.Collections.Generic;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// Lifts an item converter to sequences; the result is a new list in the same order.
    /// </summary>
    internal class EnumerableTransportConverter<TSource, TTarget> : IConverter<IEnumerable<TSource>, IEnumerable<TTarget>>
    {
        private IConverter<TSource, TTarget> _converter;

        public EnumerableTransportConverter(IConverter<TSource, TTarget> converter)
        {
            _converter = converter;
        }


        /// <summary>
        /// Convert the internal object representation to the transport representation
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public IEnumerable<TTarget> ConvertForth(IEnumerable<TSource> value)
        {
            // Null passes through as null; an empty input gives an empty list.
            if (value == null)
                return null;

            List<TTarget> list = new List<TTarget>();
            foreach (TSource t in value)
            {
                // Items are passed as they come, so a null item reaches the item converter.
                list.Add(_converter.ConvertForth(t));
            }
            return list;
        }

        /// <summary>
        /// Convert the transport representation to the internal object representation
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public IEnumerable<TSource> ConvertBack(IEnumerable<TTarget> value)
        {
            // Mirrors ConvertForth: null gives null, and order and duplicates are kept.
            if (value == null)
                return null;

            List<TSource> list = new List<TSource>();
            foreach (TTarget t in value)
            {
                list.Add(_converter.ConvertBack(t));
            }
            return list;
        }
    }
}
