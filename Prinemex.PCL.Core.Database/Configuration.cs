using Prinemex.PCL.Core.Utils;

using PCLStorage;

using SQLite.Net.Interop;

using System;
using System.Collections.Generic;

namespace Prinemex.PCL.Core.Database{
    /// <summary>
    /// The configuration that will be used when setting up a new <see cref="ISessionFactory"/>. 
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// The file name defaults to "sqlite", so the file becomes sqlite.db.
        /// </summary>
        public Configuration(ISQLitePlatform platform, string directory)
            : this(platform, directory, "sqlite")
        { }

        /// <summary>
        /// Initializes a new instance of <see cref="Configuration"/>.
        /// </summary>
        /// <param name="platform">The platform the application will run on.</param>
        /// <param name="directory">The relative directory to the database file, e.g. "folder/db/".</param>
        /// <param name="name">The filename of the database, e.g. "database". Do not append any file extensions.</param>
		public Configuration( ISQLitePlatform platform, string directory, string name )
		{
            Preconditions.CheckNotNull(platform);
            // Whitespace-only values are rejected as well as null or empty ones.
            Preconditions.CheckArgument(!String.IsNullOrWhiteSpace(directory), "Directory is not allowed to be null or empty.");
            Preconditions.CheckArgument(!String.IsNullOrWhiteSpace(name), "Name is not allowed to be null or empty.");

            Platform = platform;
            Directory = directory;
            Name = name;
		}

        /// <summary>
        /// The platform the application will run on.
        /// </summary>
        public ISQLitePlatform Platform { get; private set; }

        /// <summary>
        /// The relative directory to the database file.
        /// </summary>
        public string Directory { get; private set; }


        /// <summary>
        /// The filename of the database (without any file extensions, e.g. "database").
        /// </summary>
        public string Name { get; private set; }


        /// <summary>
        /// The list of all mapped types which well automatically create a database table for lateron.
        /// </summary>
        private readonly List<Type> _mappedTypes = new List<Type>();

        /// <summary>
        /// A collection of all mapped types.
        /// </summary>
        public IEnumerable<Type> MappedTypes
        {
            get { return _mappedTypes; }
        }

        /// <summary>
        /// Adds a new mapped type to the list of all mapped types.
        /// </summary>
        /// <param name="type">The type to be mapped.</param>
        /// <returns>Itself.</returns>
        public Configuration AddMappedType(Type type)
        {
            Preconditions.CheckNotNull(type);
            
            // Duplicates are not filtered out; CreateTable is run again for each copy.
            _mappedTypes.Add(type);
            
            // Return itself for convenience.
            return this;
        }

        /// <summary>
        /// Adds all mapped types to the list of all mapped types.
        /// </summary>
        /// <param name="types">The types to be mapped.</param>
        /// <returns>Itself.</returns>
        public Configuration AddMappedTypes(params Type[] types)
        {
            Preconditions.CheckNotNull(types);
            // Length can never be negative, so this check never fails and an empty array is
            // accepted.
            Preconditions.CheckArgument(types.Length >= 0, "You have to supply more than zero types to map something.");

            foreach (var type in types)
                AddMappedType(type);

            // Return itself for convenience.
            return this;
        }

        /// <summary>
        /// Creates a new SessionFactory and returns it.
        /// </summary>
        /// <returns>The new <see cref="ISessionFactory"/>.</returns>
        public ISessionFactory BuildSessionFactory () {
            SessionFactoryImpl factory = new SessionFactoryImpl (this);
            // Tables are created right away, so configuration errors surface when the factory is
            // built.
            factory.Initialize ();
            return factory;
        }
    }
}
