/*
 * Lets sessions raise the factory's public events. SessionImpl calls each before/after pair around
 * its database work and passes the entities its visitor collected. NotifyLoading is the exception:
 * it gets only the requested id and whether Get or Load asked for it.
 */
using System.Collections.Generic;

namespace Prinemex.PCL.Core.Database
{
    internal interface IInternalSessionFactory : ISessionFactory
    {
        void NotifyDeleting(ISession session, System.Collections.IEnumerable entities);

        void NotifyDeleted(ISession session, System.Collections.IEnumerable entities);

        void NotifyLoading(ISession session, object identifier, LoadType loadType);

        void NotifyLoaded(ISession session, System.Collections.IEnumerable entities, LoadType loadType);

        void NotifySaving(ISession session, System.Collections.IEnumerable entities);

        void NotifySaved(ISession session, System.Collections.IEnumerable entities);

        void NotifyUpdating(ISession session, System.Collections.IEnumerable entities);

        void NotifyUpdated(ISession session, System.Collections.IEnumerable entities);
    }
}
