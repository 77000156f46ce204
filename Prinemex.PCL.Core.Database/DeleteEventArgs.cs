namespace Prinemex.PCL.Core.Database
{
    /// <summary>
    /// Raised for each object removed by a delete and its cascades.
    /// </summary>
    public class DeleteEventArgs : SessionEventArgs
    {
        public DeleteEventArgs(ISession session, object entity)
            : base(session)
        {
            this.Entity = entity;
        }

        public object Entity { get; internal set; }
    }
}
