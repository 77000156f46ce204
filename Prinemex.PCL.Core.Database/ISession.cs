/*
 * Unit-of-work contract over one database connection. It offers transactions, criteria and raw
 * queries, plus Get, Load, Save, Update, Merge and Delete by generic or runtime type.
 */
using System;

namespace Prinemex.PCL.Core.Database
{
    public interface ISession : IDisposable
    {
        ITransaction BeginTransaction();

        ICriteria<T> CreateCriteria<T>(bool loadTree = true) where T : class, new();

        ICriteria<T> CreateCriteria<T>(Type type);

        IQuery CreateQuery(string query);

        void Delete<T>(object id) where T : class, new();

        void Delete(Type type, object id);

        void Delete(object value);

        T Get<T>(object id) where T : class, new();

        object Get(Type type, object id);

        T Load<T>(object id) where T : class, new();

        object Load(Type type, object id);

        object Save(object value);

        void SaveOrUpdate(object value);

        void Update(object value);

        void Merge(object value);

        void Close();
    }
}
