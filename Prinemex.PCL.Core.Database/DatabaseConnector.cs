using Prinemex.PCL.Core.Utils;

using SQLite.Net;
using SQLite.Net.Interop;
using System;
using System.Collections.Generic;
using PCLStorage;

namespace Prinemex.PCL.Core.Database{

	/// <summary>
	/// Provider of one <see cref="SQLiteConnection"/>.
	/// </summary>
	public class DatabaseConnector{

		/// <summary>
		/// Singleton instance.
		/// </summary>
		private static readonly DatabaseConnector _instance = new DatabaseConnector ();

		/// <summary>
		/// <see cref="DatabasePath"/>
		/// </summary>
		private volatile string _databasePath;

		/// <summary>
		/// Lazy loaded <see cref="SQLiteConnection"/>.
		/// </summary>
		private volatile SQLiteConnection _databaseConnection;

		/// <summary>
		/// SyncRoot.
		/// </summary>
		private readonly object _lockObject = new object ();

		/// <summary>
		/// Initializes a new instance of the <see cref="Prinemex.PCL.Core.Database.DatabaseConnector"/> class.
		/// </summary>
		public DatabaseConnector () {}

		/// <summary>
		/// The <see cref="SQLiteConnection"/>.
		/// </summary>
		public SQLiteConnection DatabaseConnection { 
			// Every read goes through the lazy check, so the first access throws if SQLitePlatform
			// or DatabasePath is still unset.
			get {
				CheckDatabaseConnection ();

				return _databaseConnection;
			}
		}

		/// <summary>
		/// The <see cref="ISQLitePlatform"/> to be used.
		/// </summary>
		/// <value>The sqlite platform.</value>
		public ISQLitePlatform SQLitePlatform { get; set; }

		/// <summary>
		/// Access to the Singleton.
		/// </summary>
		public static DatabaseConnector Instance {
			get {
				return _instance;
			}
		}

		/// <summary>
		/// Path to the sqlite databse.
		/// </summary>
		public string DatabasePath {
			get {
				return _databasePath;
			}
			set {
				// The path is stored before the folder check runs, so a failing folder check still
				// leaves the new path in place.
				_databasePath = value;

				// Null clears the path without touching the file system; the next lazy connection
				// attempt then throws.
				if (value != null) {
					EnsureDatabasePath (_databasePath);
				}
			}
		}

		/// <summary>
		/// Checks if the <see cref="DatabaseConnection"/> is avaliable or creates a new one on demand.
		/// </summary>
		private void CheckDatabaseConnection () {
			// Lazy Loading with Double-Checked locking.
			if (_databaseConnection == null) {
				lock (_lockObject) {
					if (_databaseConnection == null) {

						// Both settings are checked inside the lock, so the connection is never
						// built from a half-configured connector.
						if (SQLitePlatform == null) {
							throw SQLiteException.New (Result.Error, "ERROR: SQLitePlatform not set!");
						}

						// A path set after the connection exists is ignored, because the
						// connection is only created once.
						if (_databasePath == null) {
							throw SQLiteException.New (Result.Error, "ERROR: DatabasePath not set!");
						}

						// Create connection when needed.
						_databaseConnection = new SQLiteConnection (SQLitePlatform, _databasePath, 
							SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex | SQLiteOpenFlags.SharedCache);
					}
				}
			}
		}

		/// <summary>
		/// Checks if the path to the database file is available and if not create the path.
		/// </summary>
		/// <param name="databasePath">Database path.</param>
		private void EnsureDatabasePath (string databasePath) {

			lock (_lockObject) {
				// Blocking on .Result keeps the setter synchronous; the lock is held during this
				// wait.
				IFile file = FileSystem.Current.GetFileFromPathAsync (databasePath).Result;

				// Check if file already exists if not try to build it from the path.
				if (file == null) {

					// Check if directory already exists.
					var databaseFileName = databasePath.LastPathComponent ();
					// Only the trailing file name is cut off, so a folder containing the same name stays.
					var databasePathOnly = databasePath.Substring (0, databasePath.Length - databaseFileName.Length);

					IFolder folder = FileSystem.Current.GetFolderFromPathAsync (databasePathOnly).Result;

					// Create new local folder for Database.
					if (folder == null) {
						// Empty entries are dropped, so leading, doubled or trailing separators
						// add no empty folder names.
						var pathComponents = databasePathOnly.Split (new [] { PortablePath.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);

						// Get rootfolder of given path (hopefully you have one!); an absolute path keeps
						// its leading separator.
						var rootFolderPath = databasePathOnly [0] == PortablePath.DirectorySeparatorChar ? PortablePath.DirectorySeparatorChar + pathComponents [0] : pathComponents [0];
						folder = FileSystem.Current.GetFolderFromPathAsync (rootFolderPath).Result;

						// Check if root exists.
						if (folder == null) {
							// Only the first component has to exist already; every later level is
							// created below it.
							throw new System.IO.FileNotFoundException ("Rootfolder for database creation does not exist!");
						}

						//Create new local path for Database.
						for (int i = 1; i < pathComponents.Length; i++) {
							var pathComponent = pathComponents [i];
							// OpenIfExists lets this loop run again over folders that already
							// exist without failing.
							folder = folder.CreateFolderAsync (pathComponent, CreationCollisionOption.OpenIfExists).Result;
						}
					}
				}
			}
		}

		/// <summary>
		/// Creates the tables.
		/// </summary>
		/// <param name="objectTypes">Object types.</param>
		public void CreateTables (List< Type> objectTypes) {
			CheckDatabaseConnection ();

			// All tables are created in one transaction, so one failing type rolls back the whole
			// batch.
			_databaseConnection.RunInTransaction (() => {
				
				foreach (Type objectType in objectTypes) {
					_databaseConnection.CreateTable (objectType);
				}

			});
		}

		/// <summary>
		/// Drops the tables.
		/// </summary>
		/// <param name="objectTypes">Object types.</param>
		public void DropTables (List< Type> objectTypes) {
			CheckDatabaseConnection ();

			// The drop statements run in one transaction, and "if exists" keeps tables that were
			// never created from failing the batch.
			_databaseConnection.RunInTransaction (() => {

				foreach (Type objectType in objectTypes) {
					var mapping = _databaseConnection.GetMapping (objectType);
					// The table name comes from the mapping, so renamed tables are dropped under
					// their mapped name, not the class name.
					var query = string.Format ("drop table if exists \"{0}\"", mapping.TableName);
					_databaseConnection.Execute (query);
				}

			});
		}

	}
}
