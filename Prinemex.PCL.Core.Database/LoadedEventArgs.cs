/*
 * Carries the session, one loaded entity and whether Get or Load produced it. The setters are
 * internal, so handlers can only read these values.
 */
namespace Prinemex.PCL.Core.Database
{
    public class LoadedEventArgs : SessionEventArgs
    {
        public LoadedEventArgs(ISession session, object entity, LoadType loadType)
            : base(session)
        {
            this.Entity = entity;
            this.LoadType = loadType;
        }

        public object Entity { get; internal set; }

        public LoadType LoadType { get; internal set; }
    }
}
