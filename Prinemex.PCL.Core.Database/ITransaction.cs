using System;

namespace Prinemex.PCL.Core.Database
{
    using System;

    /// <summary>
    /// Disposing without Commit or Rollback rolls back.
    /// </summary>
    public interface ITransaction : IDisposable
    {
        void Commit();

        void Rollback();
    }
}
