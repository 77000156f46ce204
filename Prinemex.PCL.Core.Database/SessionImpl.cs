/*
 * Implements a session over one SQLiteConnection and closes that connection on Close or Dispose.
 * Each load, save, update or delete walks the entity graph with a CollectingEntityVisitor to
 * gather the affected entities. The session then notifies the factory, performs the
 * SQLite-Net-Extensions call, and notifies the factory again with the same collection. Overloads
 * that take a runtime type dispatch by name to their generic forms through CallGenericMethod. The
 * Silent variants read without any notification, which lets Delete fetch an entity before raising
 * its own events.
 */
using System;
using SQLite.Net;

namespace Prinemex.PCL.Core.Database
{
    using SQLiteNetExtensions.Attributes;
    using SQLiteNetExtensions.Extensions;

    using Prinemex.PCL.Core.Utils;

    internal class SessionImpl : IInternalSession
    {
        private readonly IInternalSessionFactory _factory;

        private readonly SQLiteConnection _connection;

        internal SessionImpl(
            IInternalSessionFactory factory,
            SQLiteConnection connection)
        {
            this._factory = factory;
            this._connection = connection;
        }

        public IInternalSessionFactory SessionFactory
        {
            get
            {
                return this._factory;
            }
        }

        public SQLiteConnection Connection
        {
            get
            {
                return this._connection;
            }
        }

        /// <summary>
        /// Opens a transaction on the session's connection; the returned object commits or rolls it
        /// back.
        /// </summary>
        public ITransaction BeginTransaction()
        {
            this._connection.BeginTransaction();

            return new TransactionImpl(this);
        }

        public ICriteria<T> CreateCriteria<T>(bool loadTree = true) where T : class, new()
        {
            return new CriteriaImpl<T>(this, this._connection.Table<T>(), loadTree);
        }

        public ICriteria<T> CreateCriteria<T>(Type type)
        {
            // The table query stays typed as object. GenericCriteriaImpl drives it through
            // reflection and casts rows to T only in List.
            var queryable = this._connection.CallGenericMethod<object>("Table", type);

            return new GenericCriteriaImpl<T>(this, queryable, type);
        }

        public IQuery CreateQuery(string query)
        {
            var command = this._connection.CreateCommand(query);

            return new QueryImpl(this, command);
        }

        public void Delete<T>(object id) where T : class, new()
        {
            // Fetches the entity with all its children so the cascade walk in Delete can see them.
            // No Loading or Loaded events fire for this fetch.
            var entity = this.LoadSilent<T>(id);

            this.Delete(entity);
        }

        public void Delete(Type type, object id)
        {
            var entity = this.LoadSilent(type, id);

            this.Delete(entity);
        }

        public void Delete(object value)
        {
            // Only entities that already have a key are reported, and the walk follows only
            // relationships marked CascadeDelete.
            var visitor = new CollectingEntityVisitor(CascadeOperation.CascadeDelete, EntityExtensions.HasIdentity);
            value.Traverse(visitor);

            // Handlers run before the recursive delete, while the collected rows still exist.
            _factory.NotifyDeleting(this, visitor.PositiveEntities);

            this._connection.Delete(value, true);

            _factory.NotifyDeleted(this, visitor.PositiveEntities);
        }

        public T Get<T>(object id) where T : class, new()
        {
            // Loading fires even when no row turns out to match the id.
            _factory.NotifyLoading(this, id, LoadType.Get);

            var entity = this.GetSilent<T>(id);

            // A missing row returns null and raises no Loaded event.
            if (entity == null)
            {
                return null;
            }

            // The accept-all read walk reports the entity and every child that the recursive load
            // filled.
            var visitor = new CollectingEntityVisitor(CascadeOperation.CascadeRead, e => true);
            entity.Traverse(visitor);

            _factory.NotifyLoaded(this, visitor.PositiveEntities, LoadType.Get);

            return entity;
        }

        public object Get(Type type, object id)
        {
            return this.CallGenericMethod<object>("Get", type, id);
        }

        private T GetSilent<T>(object id) where T : class, new()
        {
            // Find returns null when no row has the key.
            var entity = this._connection.Find<T>(id);

            if (entity == null)
            {
                return null;
            }

            this._connection.GetChildren<T>(entity, true);

            return entity;
        }

        private object GetSilent(Type type, object id)
        {
            return this.CallGenericMethod<object>("GetSilent", type, id);
        }

        public T Load<T>(object id) where T : class, new()
        {
            this._factory.NotifyLoading(this, id, LoadType.Load);

            // Unlike Get, this method does not check for a missing row.
            var entity = this.LoadSilent<T>(id);

            var visitor = new CollectingEntityVisitor(CascadeOperation.CascadeRead, e => true);
            entity.Traverse(visitor);

            _factory.NotifyLoaded(this, visitor.PositiveEntities, LoadType.Load);

            return entity;
        }

        public object Load(Type type, object id)
        {
            return this.CallGenericMethod<object>("Load", type, id);
        }

        private T LoadSilent<T>(object id) where T : class, new()
        {
            return this._connection.GetWithChildren<T>(id, true);
        }

        private object LoadSilent(Type type, object id)
        {
            return this.CallGenericMethod<object>("LoadSilent", type, id);
        }

        public object Save(object value)
        {
            // Only entities without a key are reported, since those are the rows the insert
            // creates. Children that already have a key are left out of the notifications.
            var visitor = new CollectingEntityVisitor(CascadeOperation.CascadeInsert, entity => !entity.HasIdentity());
            value.Traverse(visitor);

            this._factory.NotifySaving(this, visitor.PositiveEntities);

            this._connection.InsertWithChildren(value, true);

            this._factory.NotifySaved(this, visitor.PositiveEntities);

            // The key is read after the insert, so if the insert assigns the key, the caller gets
            // the new value.
            var mapping = this._connection.GetMapping(value.GetType());
            return mapping.PK.GetValue(value);
        }

        public void SaveOrUpdate(object value)
        {
            // A key still equal to its type's default leads to an insert. Any other key leads to
            // an update, whether or not a matching row exists; Merge is the method that checks for
            // the row.
            if (value.HasIdentity())
            {
                this.Update(value);
            }
            else
            {
                this.Save(value);
            }
        }

        public void Update(object value)
        {
            // MaxDepth 1 stops the walk at the root, so the update handlers receive only the root
            // entity.
            var visitor = new CollectingEntityVisitor(CascadeOperation.None, entity => true) { MaxDepth = 1 };
            value.Traverse(visitor);

            this._factory.NotifyUpdating(this, visitor.PositiveEntities);

            this._connection.UpdateWithChildren(value);

            this._factory.NotifyUpdated(this, visitor.PositiveEntities);
        }

        public void Merge(object value)
        {
            if (!value.HasIdentity())
            {
                this.Save(value);
            }

            var identity = value.GetIdentity();

            var mapping = this._connection.GetMapping(value.GetType());

            // Table and key column names come from the SQLite.Net mapping, and the identity is
            // bound to the ? parameter.
            var query = string.Format("SELECT COUNT(*) FROM {0} WHERE {1} = ?", mapping.TableName, mapping.PK.Name);
            var command = this._connection.CreateCommand(query, identity);

            // Exactly one matching row means the entity already exists. For example, if a row with
            // key 7 is present, the entity is updated; otherwise it is inserted with its key.
            var exists = command.ExecuteScalar<int>() == 1;

            if (exists)
            {
                this.Update(value);
            }
            else
            {
                this.Save(value);
            }
        }

        public void Close()
        {
            this._connection.Close();
        }

        /// <summary>
        /// Dispose closes the owned connection, so the session cannot be used after a using block
        /// ends.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }
    }
}
