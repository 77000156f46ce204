/*
 * Opens sessions and publishes before and after events for delete, load, save and update. Loading
 * carries the requested id; the other events carry entities.
 */
using System;

namespace Prinemex.PCL.Core.Database
{
    public interface ISessionFactory
    {
        event EventHandler<DeleteEventArgs> Deleting;

        event EventHandler<DeleteEventArgs> Deleted;

        event EventHandler<LoadingEventArgs> Loading;

        event EventHandler<LoadedEventArgs> Loaded;

        event EventHandler<SaveEventArgs> Saving;

        event EventHandler<SaveEventArgs> Saved;

        event EventHandler<UpdateEventArgs> Updating;

        event EventHandler<UpdateEventArgs> Updated;

        ISession OpenSession();
    }
}
