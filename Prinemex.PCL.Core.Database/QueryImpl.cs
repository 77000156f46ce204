/*
 * Wraps a SQLiteCommand created by SessionImpl.CreateQuery. SetString binds a value by parameter
 * name and returns this query for chaining. UniqueResult reads the first column of the first row,
 * and ExecuteUpdate returns the number of affected rows.
 */
using SQLite.Net;

namespace Prinemex.PCL.Core.Database
{
    internal class QueryImpl : IQuery
    {
        private readonly IInternalSession _session;

        private readonly SQLiteCommand _command;

        public QueryImpl(IInternalSession session, SQLiteCommand command)
        {
            this._session = session;
            this._command = command;
        }

        public IQuery SetString(string name, string value)
        {
            this._command.Bind(name, value);

            return this;
        }

        public T UniqueResult<T>()
        {
            return this._command.ExecuteScalar<T>();
        }

        public int ExecuteUpdate()
        {
            return this._command.ExecuteNonQuery();
        }
    }
}
