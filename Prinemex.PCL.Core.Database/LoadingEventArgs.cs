/*
 * Raised before any row is read, so it carries the requested id instead of an entity, along with
 * whether Get or Load asked for it.
 */
namespace Prinemex.PCL.Core.Database
{
    public class LoadingEventArgs : SessionEventArgs
    {
        public LoadingEventArgs(ISession session, object id, LoadType loadType)
            : base(session)
        {
            this.Id = id;
            this.LoadType = loadType;
        }

        public object Id { get; internal set; }

        public LoadType LoadType { get; internal set; }
    }
}
