/*
 * Opens SQLite connections for one configured database and raises entity lifecycle events for the
 * sessions built on them. Configuration.BuildSessionFactory constructs the factory and then calls
 * Initialize, which creates a table for each mapped type. OpenSession gives every session its own
 * new connection together with this factory. Before any connection opens, the configured directory
 * is made to exist: missing subfolders are created beneath a root folder that must already exist.
 * The database file is then "<Name>.db" in that directory.
 */
using PCLStorage;
using SQLite.Net;
using SQLite.Net.Interop;
using System;
using System.Collections.Generic;

using System.Linq;


namespace Prinemex.PCL.Core.Database
{
    /// <summary>
    /// Built per SQLite database — which keeps one or more mapped tables — on startup. Instances are immutable and one per database.
    /// </summary>
    class SessionFactoryImpl : IInternalSessionFactory, ISessionFactory
    {
        private readonly Configuration _configuration;
        /// <summary>
        /// Every event starts with an empty delegate, so raising it with no subscribers does not
        /// throw; the Notify methods rely on this and raise the events without a null check.
        /// </summary>
        public event EventHandler<DeleteEventArgs> Deleting = delegate { };
        public event EventHandler<DeleteEventArgs> Deleted = delegate { };
        public event EventHandler<LoadingEventArgs> Loading = delegate { };
        public event EventHandler<LoadedEventArgs> Loaded = delegate { };
        public event EventHandler<SaveEventArgs> Saving = delegate { };
        public event EventHandler<SaveEventArgs> Saved = delegate { };
        public event EventHandler<UpdateEventArgs> Updating = delegate { };
        public event EventHandler<UpdateEventArgs> Updated = delegate { };

        internal SessionFactoryImpl(Configuration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// Initializes the <see cref="ISessionFactory"/> by creating all tables for all mapped classes in the <see cref="Configuration"/>.
        /// </summary>
        internal void Initialize()
        {
            // If there are no mapped types, we do not need to create any tables. So just skip it.
            if (!_configuration.MappedTypes.Any())
                return;

            // The connection is disposed once table creation ends, so Initialize leaves no
            // connection open. Running inside one transaction means a failing CreateTable rolls
            // back the tables already created in this call.
            using (var connection = OpenConnection())
                connection.RunInTransaction(() =>
                {
                    foreach (var objectType in _configuration.MappedTypes)
                    {
                        connection.CreateTable(objectType);
                    }

                });
        }

        public ISession OpenSession()
        {
            // A new connection is opened for each session, and the factory keeps no reference to
            // it.
            return new SessionImpl(this, OpenConnection());
        }

		private SQLiteConnection OpenConnection(){
			string databasePath = EnsureDatabasePathExistence ();

            // Create makes the file if it is missing, FullMutex serializes use of the connection
            // across threads, and SharedCache lets connections in this process share one cache.
            return new SQLiteConnection (_configuration.Platform, databasePath,
				SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.SharedCache);
		}

		/// <summary>
		/// Checks if the path to the database file is available and if not create the path.
		/// </summary>
		/// <returns>Full path of database file.</returns>
		private string EnsureDatabasePathExistence()
        {
            // Blocks on the async lookup. If the directory already exists, nothing is created.
            IFolder databaseFolder = FileSystem.Current.GetFolderFromPathAsync(_configuration.Directory).Result;

            if (databaseFolder != null)
            {
                return BuildDatabasePath();
            }

            // With '/' as the separator, "data/app/db/" splits into "data", "app" and "db";
            // RemoveEmptyEntries drops the blanks that leading, trailing or doubled separators
            // produce.
            var pathComponents = _configuration.Directory.Split(new[] { PortablePath.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

            // A directory made only of separators, such as "/", leaves no components.
            if (pathComponents == null || pathComponents.Length <= 0)
            {
                throw new PCLStorage.Exceptions.FileNotFoundException($"The database directory '{_configuration.Directory}' seems to be malformed.");
            }

            // An absolute directory keeps its leading separator, so its root is not looked up
            // under the working directory.
            var rootFolderPath = _configuration.Directory[0] == PortablePath.DirectorySeparatorChar ? PortablePath.DirectorySeparatorChar + pathComponents[0] : pathComponents[0];
            // For "/data/app/db/" the root looked up is "/data"; for "data/app/db/" it is "data".
            // Only the root must already exist, because it is never created.
            var rootFolder = FileSystem.Current.GetFolderFromPathAsync(rootFolderPath).Result;
            
            if (rootFolder == null) {
                throw new PCLStorage.Exceptions.FileNotFoundException ($"Folder '{rootFolderPath}' for database creation does not exist.");
            }

            //Create new local path for Database.
            var folder = rootFolder;
            // Starts at 1 because component 0 is the root. OpenIfExists reuses folders that
            // already exist, so for "data/app/db/" it opens or creates "app" and then "db" inside
            // it.
            for (int i = 1; i < pathComponents.Length; i++)
            {
                var pathComponent = pathComponents[i];
                folder = folder.CreateFolderAsync(pathComponent, CreationCollisionOption.OpenIfExists).Result;
            }

            return BuildDatabasePath();
        }

        private string BuildDatabasePath()
        {
            // Directory "data/db/" and Name "database" combine to "data/db/database.db".
            return PortablePath.Combine(_configuration.Directory, $"{_configuration.Name}.db");
        }

        #region Events

        /// <summary>
        /// Raises one Deleting event per entity; an empty enumerable raises none.
        /// </summary>
        public void NotifyDeleting(ISession session, System.Collections.IEnumerable entities)
        {
            foreach (var entity in entities)
            {
                var evt = new DeleteEventArgs(session, entity);
                Deleting(this, evt);
            }
        }

        public void NotifyDeleted(ISession session, System.Collections.IEnumerable entities)
        {
            foreach (var entity in entities)
            {
                var evt = new DeleteEventArgs(session, entity);
                Deleted(this, evt);
            }
        }

        /// <summary>
        /// Unlike the other Notify methods, this raises a single event for an identifier rather
        /// than one per entity.
        /// </summary>
        public void NotifyLoading(ISession session, object identifier, LoadType loadType)
        {
            var evt = new LoadingEventArgs(session, identifier, loadType);
            Loading(this, evt);
        }

        public void NotifyLoaded(ISession session, System.Collections.IEnumerable entities, LoadType loadType)
        {
            foreach (var entity in entities)
            {
                var evt = new LoadedEventArgs(session, entity, loadType);
                Loaded(this, evt);
            }
        }

        public void NotifySaving(ISession session, System.Collections.IEnumerable entities)
        {
            foreach (var entity in entities)
            {
                var evt = new SaveEventArgs(session, entity);
                Saving(this, evt);
            }
        }

        public void NotifySaved(ISession session, System.Collections.IEnumerable entities)
        {
            foreach (var entity in entities)
            {
                var evt = new SaveEventArgs(session, entity);
                Saved(this, evt);
            }
        }

        public void NotifyUpdating(ISession session, System.Collections.IEnumerable entities)
        {
            foreach (var entity in entities)
            {
                var evt = new UpdateEventArgs(session, entity);
                Updating(this, evt);
            }
        }

        public void NotifyUpdated(ISession session, System.Collections.IEnumerable entities)
        {
            foreach (var entity in entities)
            {
                var evt = new UpdateEventArgs(session, entity);
                Updated(this, evt);
            }
        }

        #endregion
    }
}
