namespace Prinemex.PCL.Core.Database
{
    /// <summary>
    /// Dispose rolls back when neither Commit nor Rollback has run, so a using block left by an
    /// exception before Commit keeps none of its changes.
    /// </summary>
    internal class TransactionImpl : ITransaction
    {
        private readonly IInternalSession _session;

        internal TransactionImpl(IInternalSession session)
        {
            this._session = session;
            // Active from creation, because the session begins the database transaction before
            // building this object.
            this.Active = true;
        }

        public bool Active { get; private set; }

        public void Commit()
        {
            var connection = _session.Connection;

            connection.Commit();

            this.Active = false;
        }

        public void Rollback()
        {
            var connection = _session.Connection;

            connection.Rollback();

            this.Active = false;
        }

        public void Dispose()
        {
            if (this.Active)
            {
                this.Rollback();
            }
        }
    }
}
