namespace Prinemex.PCL.Core.Database
{
    /// <summary>
    /// Raised for each object touched by an update.
    /// </summary>
    public class UpdateEventArgs : SessionEventArgs
    {
        public UpdateEventArgs(ISession session, object entity)
            : base(session)
        {
            this.Entity = entity;
        }

        public object Entity { get; internal set; }
    }
}
