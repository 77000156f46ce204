/*
 * Base for event data that carries the session raising the event. SaveEventArgs adds the entity
 * for Saving and Saved handlers. Setters are internal, so handlers can read but not reassign.
 */
namespace Prinemex.PCL.Core.Database
{
    public class SessionEventArgs
    {
        public SessionEventArgs(ISession session)
            : base()
        {
            this.Session = session;
        }

        public ISession Session { get; internal set; }
    }

    public class SaveEventArgs : SessionEventArgs
    {
        public SaveEventArgs(ISession session, object entity)
            : base(session)
        {
            this.Entity = entity;
        }

        public object Entity { get; internal set; }
    }
}
