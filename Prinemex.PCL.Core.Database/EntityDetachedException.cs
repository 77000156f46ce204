using System;

namespace Prinemex.PCL.Core.Database
{
    /// <summary>
    /// Thrown when related objects are requested for an entity with no known session.
    /// </summary>
    public class EntityDetachedException : Exception
    {
        public EntityDetachedException(string message)
            : base(message)
        {
        }
    }
}
