/*
 * Database row in the ComplexValue table that holds one value as text under a string Id.
 */
using Prinemex.PCL.Core.Database;

using SQLite.Net.Attributes;

namespace Dratelio.KWL.Core
{
    [Table("ComplexValue")]
    internal class ComplexValueEntity : IEntity<string>
    {
        [PrimaryKey]
        public string Id { get; set; }

        public string Content { get; set; }
    }
}
