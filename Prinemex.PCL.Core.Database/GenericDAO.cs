using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using SQLite.Net;
using SQLiteNetExtensions.Extensions;

namespace Prinemex.PCL.Core.Database{

	/// <summary>
	/// <para>
	/// A generic wrapper around a <see cref="DatabaseConnection"/> delivering Create, Read, Update and
	/// Delete (CRUD) calls of any Type. Make sure the relevant type is inside the mapped types.
	/// </para>
	/// <para>
	/// DO NOT USE THIS ANYMORE! INSTEAD USE A <see cref="SQLiteEntityDAO"/>.
	/// </para>
	/// </summary>
	public class GenericDAO<T> where T : class , new () {

		/// <summary>
		/// Initializes a new instance of the <see cref="Core.Database.GenericDAO`1"/> class.
		/// </summary>
		public GenericDAO () { }

		/// <summary>
		/// The connection to the database.
		/// </summary>
		protected static SQLiteConnection DatabaseConnection {
			get {
				// Every call reads the shared singleton, so all DAOs of every type use the same
				// connection.
				return DatabaseConnector.Instance.DatabaseConnection;
			}
		}

		/// <summary>
		/// Gets the first object of the given type.
		/// </summary>
		/// <returns>The object.</returns>
		public static T First () {
			// Throws on an empty table; FirstOrDefault is the variant that returns null.
			return DatabaseConnection.Table<T>().First ();
		}

		/// <summary>
		/// Gets the first object of the given type or returns null if the table is empty.
		/// </summary>
		/// <returns>The object.</returns>
		public static T FirstOrDefault () {
			return DatabaseConnection.Table<T>().FirstOrDefault ();
		}

		/// <summary>
		/// Gets the object for the given id.
		/// </summary>
		/// <returns>The object.</returns>
		/// <param name="id">Id of the object.</param>
		public static T Get (object id) {
			// Returns null when no row has this primary key.
			return DatabaseConnection.Find<T>(id);
		}

		/// <summary>
		/// Gets the object for the given expression.
		/// </summary>
		/// <returns>The object.</returns>
		/// <param name="predicate">Lambda expression.</param>
		public static T Get (Expression<Func<T,bool>> predicate) {
			return DatabaseConnection.Find<T> (predicate);
		}

		/// <summary>
		/// Gets object with it's children for the given id.
		/// </summary>
		/// <returns>The object with children.</returns>
		/// <param name="id">Identifier.</param>
		public static T GetWithChildren (object id) {
			// Recursive loading walks the whole relationship graph, which can pull in far more
			// rows than the parent.
			return DatabaseConnection.GetWithChildren<T> (id, recursive: true);
		}

		/// <summary>
		/// Gets all objects of/in the database.
		/// </summary>
		/// <returns>The all with children.</returns>
		/// <remarks>Use this method with care!</remarks>
		public static List<T> GetAll () {
			// Loads every row together with its children, unlike the filtered overload below,
			// which loads no children.
			return DatabaseConnection.GetAllWithChildren<T> ();
		}

		/// <summary>
		/// Gets all objects of the given 'class' of the database.
		/// </summary>
		/// <returns>The all <see cref="Predicate"/>.</returns>
		/// <param name="predicate">Predicate.</param>
		/// <remarks>Use this method with care with big databases!</remarks>
		public static List<T> GetAll (Expression<Func<T,bool>> predicate) {
			// The predicate is translated to SQL; the list forces the query to run at once, so no
			// lazy query escapes the call.
			return new List<T> (DatabaseConnection.Table<T> ().Where (predicate));
		}

		/// <summary>
		/// Reloads the children of a given object.
		/// </summary>
		/// <param name="obj">Object.</param>
		public static void LoadChildren (T obj) {
			DatabaseConnection.GetChildren (obj, recursive: true);
		}
	
		/// <summary>
		/// Counts all elements of the given type.
		/// </summary>
		public static int Count() {
			return DatabaseConnection.Table<T>().Count();
		}
	
		/// <summary>
		/// Saves one object.
		/// </summary>
		/// <param name="obj">Object.</param>
		public static void Save (T obj) {
			// InsertOrReplace overwrites any row with the same primary key, and recursive also
			// writes the related children.
			DatabaseConnection.InsertOrReplaceWithChildren (obj, recursive: true);
		}

		/// <summary>
		/// Saves a bunch of objects.
		/// </summary>
		/// <param name="objects">Objects.</param>
		public static void SaveAll (List<T> objects) {
			DatabaseConnection.InsertOrReplaceAllWithChildren (objects, recursive: true);
		}

		/// <summary>
		/// Deletes one object.
		/// </summary>
		/// <param name="obj">Object.</param>
		public static void Delete (T obj) {
			DatabaseConnection.Delete (obj, recursive: true);
		}

		/// <summary>
		/// Deletes a bunch of objects.
		/// </summary>
		/// <param name="objects">Objects.</param>
		public static void DeleteAll (List<T> objects) {
			// Recursive delete also removes the related children of each object.
			DatabaseConnection.DeleteAll (objects, recursive: true);
		}

		/// <summary>
		/// <para>Deletes all elements of the given type.</para>
		/// <para>WARNING: This will proceed without a backup! USE WITH CARE!</para>
		/// </summary>
		public static int DeleteAll () {
			// Returns the number of deleted rows and bypasses any child cascading.
			return DatabaseConnection.DeleteAll<T> ();
		}

		/// <summary>
		/// Deletes all elements for the given 'class' in database.
		/// </summary>
		/// <param name="predicate">Predicate.</param>
		/// <remarks>Use this method with care with big databases!</remarks>
		public static void DeleteAll (Expression<Func<T,bool>> predicate) {
			// The matches are loaded first and then deleted one list at a time, so memory grows
			// with the number of matches.
			List<T> objects = GetAll (predicate);
			DeleteAll (objects);
		}

		/// <summary>
		/// Executes the given query using the given args. The query can be used for table creation, data manipulation...
		/// </summary>
		/// <param name="query">Query.</param>
		/// <param name="args">Arguments.</param>
		public static void Execute (string query, object[] args) {
			DatabaseConnection.Execute (query, args);
		}
	}
}
