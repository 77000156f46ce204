/*
 * Chainable query contract. Add narrows the filter and returns the same criteria; Count and List
 * run the query.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Prinemex.PCL.Core.Database
{
    public interface ICriteria<T>
    {
        ICriteria<T> Add(Expression<Func<T, bool>> predicate);

        int Count();

        ICollection<T> List();
    }
}
