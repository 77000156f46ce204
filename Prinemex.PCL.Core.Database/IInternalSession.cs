/*
 * Extends ISession with its factory and the raw SQLite connection, for helpers inside the
 * assembly.
 */
using SQLite.Net;


namespace Prinemex.PCL.Core.Database
{
    internal interface IInternalSession : ISession
    {
        IInternalSessionFactory SessionFactory { get; }

        SQLiteConnection Connection { get; }
    }
}
