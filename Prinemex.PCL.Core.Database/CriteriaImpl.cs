/*
 * Builds a typed SQLite.Net table query by appending Where filters, then counts or lists the
 * matching rows. List can also load each row's relationships recursively, and then walks each
 * loaded tree with a read-cascade visitor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Prinemex.PCL.Core.Database
{
    using Prinemex.PCL.Core.Utils;

    using SQLite.Net;

    using SQLiteNetExtensions.Attributes;
    using SQLiteNetExtensions.Extensions;

    internal class CriteriaImpl<T> : ICriteria<T>
    {
        private readonly IInternalSession _session;

        private readonly bool _loadTree;

        /// <summary>
        /// Each Add replaces this query rather than changing it, because TableQuery.Where returns a
        /// new query. Successive filters therefore combine as AND conditions.
        /// </summary>
        private TableQuery<T> _tableQuery;

        public CriteriaImpl(IInternalSession session, TableQuery<T> tableQuery, bool loadTree = true)
        {
            this._session = session;
            this._tableQuery = tableQuery;
            this._loadTree = loadTree;
        }

        public ICriteria<T> Add(Expression<Func<T, bool>> predicate)
        {
            this._tableQuery = this._tableQuery.Where(predicate);

            return this;
        }

        public int Count()
        {
            // Runs a COUNT on the filtered query without loading any entity or child.
            return this._tableQuery.Count();
        }

        public ICollection<T> List()
        {
            var entities = this._tableQuery.ToList();

            // With loadTree false, the rows come back without any children fetched.
            if (this._loadTree)
            {
                foreach (T entity in entities)
                {
                    // Loads the relationships of every row recursively before the walk below, so
                    // the visitor sees the filled trees.
                    this._session.Connection.GetChildren<T>(entity, true);
                }

                var visitedEntities = new List<object>();

                foreach (T entity in entities)
                {
                    // The accept-all predicate puts every entity reachable through CascadeRead
                    // relationships into PositiveEntities.
                    var visitor = new CollectingEntityVisitor(CascadeOperation.CascadeRead, e => true);
                    entity.Traverse(visitor);

                    visitedEntities.AddRange(visitor.PositiveEntities);
                }
            }

            return entities;
        }
    }
}
