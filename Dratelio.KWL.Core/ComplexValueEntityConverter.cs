/*
 * Stores a value as a ComplexValueEntity by first mapping it through an inner converter to a
 * target shape and writing that shape as JSON text into Content, and reads it back by
 * deserializing Content into the target shape and converting that back. The single-parameter
 * variant plugs in an identity converter, so the value itself is serialized. A null value gives a
 * null entity, and a null entity gives default.
 */
using Prinemex.PCL.Core.Database;

using Newtonsoft.Json;

namespace Dratelio.KWL.Core
{
    internal class ComplexValueEntityConverter<TSource, TTarget> : IConverter<TSource, ComplexValueEntity>
    {
        private readonly IConverter<TSource, TTarget> _converter;

        public ComplexValueEntityConverter(IConverter<TSource, TTarget> converter)
        {
            _converter = converter;
        }

        public ComplexValueEntity ConvertForth(TSource value)
        {
            if (ReferenceEquals(value, null))
            {
                return null;
            }

            var entity = new ComplexValueEntity();
            // Id is left unset here, so the key has to be assigned by whoever stores the entity.
            entity.Content = JsonConvert.SerializeObject(_converter.ConvertForth(value));

            return entity;
        }

        public TSource ConvertBack(ComplexValueEntity value)
        {
            if (value == null)
            {
                return default(TSource);
            }

            return _converter.ConvertBack(JsonConvert.DeserializeObject<TTarget>(value.Content));
        }
    }

    internal class ComplexValueEntityConverter<TSource> : ComplexValueEntityConverter<TSource, TSource>
    {
        public ComplexValueEntityConverter() : base(new IdentityConverter<TSource>())
        {
        }
    }
}
