/*
 * JSON change set listing the keys of deleted items and the full updated items.
 */
using Newtonsoft.Json;

namespace Prinemex.PCL.Core.Network
{
    public class DataDelta<K, T> 
    {
        public DataDelta() { }

        [JsonProperty("deleted")]
        public K[] Deleted { get; set; }

        [JsonProperty("updated")]
        public T[] Updated { get; set; }
    }
}
