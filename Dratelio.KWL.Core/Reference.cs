/*
 * Wraps a struct value in a reference type so that it can be null, and converts it to and from a
 * JSON token through a Newtonsoft text round trip.
 */
using Newtonsoft.Json.Linq;

namespace Dratelio.KWL.Core
{
    /// <summary>
    /// Value can only be set through the constructor, so a Reference never changes after it is
    /// created.
    /// </summary>
    public class Reference<T> where T : struct
    {
        public T Value { get; private set; }

        public Reference(T value)
        {
            Value = value;
        }
    }

    public class ReferenceTransportConverter<T> : IConverter<Reference<T>, JToken> where T : struct
    {
        public JToken ConvertForth(Reference<T> value)
        {
            // A null Reference maps to a null token, and a null token maps back to a null
            // Reference.
            if (value == null) return null;

            var json = Newtonsoft.Json.JsonConvert.SerializeObject(value.Value);
            return JToken.Parse(json);
        }

        public Reference<T> ConvertBack(JToken value)
        {
            if (value == null) return null;

            // The token is written back to JSON text and then deserialized as T. For example, the
            // token 21.5 becomes a Reference<float> with Value 21.5.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(value);
            return (new Reference<T>(Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json)));
        }
    }
}
