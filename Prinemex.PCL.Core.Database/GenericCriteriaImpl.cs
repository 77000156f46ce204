/*
 * Runs criteria for an entity type known only at run time. The table query is held as an object,
 * and its Where and Count are invoked by name through ReflectionExtensions.CallMethod. List
 * enumerates the query, casts each row to T, links it to the session and loads its children
 * recursively through that link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Prinemex.PCL.Core.Database
{
    using Prinemex.PCL.Core.Utils;

    internal class GenericCriteriaImpl<T> : ICriteria<T>
    {
        private readonly IInternalSession _session;
        private readonly Type _type;
        private object _tableQuery;

        public GenericCriteriaImpl(IInternalSession session, object tableQuery, Type type)
        {
            this._session = session;
            this._tableQuery = tableQuery;
            this._type = type;
        }

        public ICriteria<T> Add(Expression<Func<T, bool>> predicate)
        {
            // Where is resolved by name and argument count only, so the predicate is first rebuilt
            // as a lambda over the runtime entity type.
            this._tableQuery = this._tableQuery.CallMethod<object>("Where", this.MakeGenericExpression(predicate));

            return this;
        }

        public int Count()
        {
            return this._tableQuery.CallMethod<int>("Count");
        }

        public ICollection<T> List()
        {
            var queryable = (IEnumerable)this._tableQuery;
            // Enumerating the query runs the SQL. Cast throws InvalidCastException if a row is not
            // a T.
            var entities = queryable.Cast<T>().ToList();

            foreach (T entity in entities)
            {
                // Linking has to come first, because GetChildren finds the session through
                // SessionEntityLinkTable.
                SessionEntityLinkTable.Link(entity, this._session);
                entity.GetChildren<T>(true);
            }

            return entities;
        }

        private LambdaExpression MakeGenericExpression(Expression<Func<T, bool>> expression)
        {
            // The lambda must have exactly one parameter.
            Preconditions.CheckArgument(expression.Parameters.Count == 1, "expression");

            var funcType = typeof(Func<,>);
            // The delegate type becomes Func<runtime type, bool>, which fits the Where of a
            // TableQuery over that type. The new parameter keeps the original parameter's name.
            funcType = funcType.MakeGenericType(this._type, typeof(bool));

            var parameter = Expression.Parameter(this._type, expression.Parameters.FirstOrDefault().Name);

            return Expression.Lambda(funcType, expression.Body, parameter);
        }
    }
}
