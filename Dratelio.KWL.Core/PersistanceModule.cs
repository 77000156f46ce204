/*
 * Sets up SQLite persistence. Configure binds the entity and configuration DAOs, CheckState
 * requires a platform-supplied ISQLitePlatform, and Load points the shared DatabaseConnector at a
 * file in the platform data directory and creates the tables for the stored entity types.
 */
using Prinemex.PCL.Core.Database;
using Prinemex.PCL.Core.IoCLoader;
using Prinemex.PCL.Core.Utils;
using SQLite.Net.Interop;
using System;
using System.Collections.Generic;
using TinyIoC;

namespace Dratelio.KWL.Core
{
    public class PersistanceModule : IModule
    {
        public void Configure(TinyIoCContainer container)
        {
            container.Register<IEntityDAO, SQLiteEntityDAO>();
            container.Register<IConfigurationDAO, ConfigurationDAOImpl>();
        }
        
        public void CheckState(TinyIoCContainer container)
        {
            Preconditions.CheckState(container.CanResolve<ISQLitePlatform>(), "You have to register an implementation of ISQLitePlatform.");
        }
        
        public void Load(TinyIoCContainer container)
        {
            var platformConfiguration = container.Resolve<IPlatformConfiguration>();
            DatabaseConnector dbConnector = DatabaseConnector.Instance;
            // With DataDirectory "/data" the database file becomes the "sqlite.db" component
            // appended to it.
            dbConnector.DatabasePath = platformConfiguration.DataDirectory.AddPathComponent("sqlite.db");
            dbConnector.SQLitePlatform = container.Resolve<ISQLitePlatform>();
            
            List<Type> entities = new List<Type>();
            entities.Add(typeof(ConfigurationEntity));
            entities.Add(typeof(ComplexValueEntity));

            // The path and platform are assigned first so that table creation uses this file; only
            // the two listed entity types get tables.
            dbConnector.CreateTables(entities);
        }   
    }
}
