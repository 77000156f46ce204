using System;

namespace Prinemex.PCL.Core.Database
{
    /// <summary>
    /// Disposing without Commit or Rollback rolls back.
    /// </summary>
    public interface ITransaction : IDisposable
    {
        void Commit();

        void Rollback();
    }
}
