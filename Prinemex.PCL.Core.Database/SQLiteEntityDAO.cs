using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

using SQLite.Net;
using SQLiteNetExtensions.Extensions;

namespace Prinemex.PCL.Core.Database{

	/// <summary>
	/// Provider for database related calls; currently a wrapper around <see cref=" GenericDAO&lt;T&gt;"/>.
	/// </summary>
	public class SQLiteEntityDAO : IEntityDAO{

		/// <summary>
		/// Initializes a new instance of the <see cref=" SQLiteEntityDAO"/> class.
		/// </summary>
		public SQLiteEntityDAO () {}

		/// <see cref="IEntityDAO.GetAll{T}()"/>.
		public virtual IEnumerable<T> GetAll<T>() where T : class , new () {
			return GenericDAO <T>.GetAll ();
		}

		/// <see cref="IEntityDAO.GetAll{T}(Expression{Func{T, bool}})"/>.
		public virtual IEnumerable<T> GetAll<T>(Expression<Func<T, bool>> predicate) where T : class , new ()  {
			// A null predicate means no filter, so it falls back to the unfiltered load, which
			// includes children.
			if (predicate == null) {
				return GetAll<T> ();
			}

			return GenericDAO <T>.GetAll (predicate);
		}

		/// <see cref="IEntityDAO.Get{T}"/>.
		public virtual T Get<K, T>(K id) where T : class, IEntity<K>, new() {
			return GenericDAO <T>.Get (id);
		}

		/// <see cref="IEntityDAO.Get{T}(Expression{Func{T, bool}})"/>.
		public virtual T Get<T>(Expression<Func<T, bool>> predicate) where T : class , new () {
			return GenericDAO <T>.Get (predicate);
		}

		/// <see cref="IEntityDAO.Count{T}"/>.
		public virtual int Count<T>() where T : class , new () {
			return GenericDAO <T>.Count ();
		}

		/// <see cref="IEntityDAO.LoadChildren{T}"/>.
		public virtual void LoadChildren<T>(T entity) where T : class , new () {
			GenericDAO <T>.LoadChildren (entity);
		}

		/// <see cref="IEntityDAO.Execute{T}"/>.
		public void Execute<T>(string query, object[] args) where T : class , new () {
			GenericDAO<T>.Execute (query, args);
		}

		/// <see cref="IEntityDAO.Save{T}"/>.
		public virtual void Save <T>(T entity) {
			SQLiteConnection connection = DatabaseConnector.Instance.DatabaseConnection;
			// Saves bypass GenericDAO but use the same singleton connection.
			connection.InsertOrReplaceWithChildren (entity, recursive: true);
		}

		/// <see cref="IEntityDAO.SaveAll{T}"/>.
		public virtual void SaveAll<T>(IEnumerable<T> entities) {
			SQLiteConnection connection = DatabaseConnector.Instance.DatabaseConnection;
			connection.InsertOrReplaceAllWithChildren (entities, recursive: true);
		}

		/// <see cref="IEntityDAO.Delete{K, T}"/>.
		public void Delete<K, T> (K id) where T : class, IEntity<K> , new ()
		{
			// Finding the row before deleting it lets a missing id pass quietly instead of
			// failing.
			T entity = Get<K, T> (id);
			if (entity != null)
			{
				Delete (entity);
			}
		}

		/// <see cref="IEntityDAO.Delete"/>.
		public virtual void Delete<T>(T entity) {
			SQLiteConnection connection = DatabaseConnector.Instance.DatabaseConnection;
			connection.Delete (entity, recursive: true);
		}

		/// <see cref="IEntityDAO.DeleteAll{T}()"/>.
		public virtual void DeleteAll<T>() {
			SQLiteConnection connection = DatabaseConnector.Instance.DatabaseConnection;
			connection.DeleteAll<T> ();
		}

		/// <see cref="IEntityDAO.DeleteAll{T}(IEnumerable{T})"/>.
		public virtual void DeleteAll<T>(IEnumerable<T> entities) {
			SQLiteConnection connection = DatabaseConnector.Instance.DatabaseConnection;
			connection.DeleteAll (entities, recursive: true);
		}

		/// <see cref="IEntityDAO.DeleteAll{T}(Expression{Func{T, bool}})"/>.
		public virtual void DeleteAll<T>(Expression<Func<T, bool>> predicate) where T : class , new() {
			GenericDAO <T>.DeleteAll (predicate);
		}

		/// <see cref="IEntityDAO.DeleteAll{K,T}(IEnumerable{K})"/>.
		public virtual void DeleteAll<K, T> (IEnumerable<K> keys) where T : class, IEntity<K>
		{
			SQLiteConnection connection = DatabaseConnector.Instance.DatabaseConnection;
			// Deletes by primary key without loading the rows, so no recursive child removal
			// happens.
			connection.DeleteAllIds <T> (keys.Cast<object> ());
		}

		public virtual void BatchInsert<T> (System.Collections.IEnumerable entities)
		{
			// The sequence is copied once so it is not enumerated twice and the count stays fixed.
			var batch = entities.Cast<object> ().ToList ();

			// An empty batch has no rows to insert.
			if (batch.Count == 0) {
				return;
			}

			// Access the column mappings for our type.
			var mapping = DatabaseConnector.Instance.DatabaseConnection.GetMapping<T> ();
			// InsertColumns leave out auto-increment keys, so those are assigned by SQLite.
			var columns = mapping.InsertColumns;

			// SQLite binds at most 999 parameters in one statement (its default limit before
			// version 3.32), so the rows go in statements of as many rows as fit within it.
			var rowsPerStatement = 999 / columns.Length;

			for (int start = 0; start < batch.Count; start += rowsPerStatement) {
				var count = Math.Min (rowsPerStatement, batch.Count - start);

				// Use a string builder to generate our SQL.
				var sql = new StringBuilder ();

				// Add the standard insert statement and column list.
				sql.AppendFormat ("INSERT OR REPLACE INTO \"{0}\"", mapping.TableName);
				sql.AppendFormat ("({0})", string.Join (", ", columns.Select (column => "\"" + column.Name + "\"")));
				sql.Append (" VALUES ");

				// This element is replicated once for each item in this statement.
				var valuesTemplate = string.Format ("({0})", string.Join (", ", columns.Select (column => "?")));

				// Build an array to hold the values we'll include in our query.
				var values = new object[columns.Length * count];

				for (int i = 0; i < count; i++) {
					// Pull the values we care about and store them in our arrays.
					for (int j = 0; j < columns.Length; j++) {
						values [(i * columns.Length) + j] = columns [j].GetValue (batch [start + i]);
					}

					// Add the template.
					sql.Append (valuesTemplate);

					// Add a comma if this isn't the last item.
					if (i < count - 1) {
						sql.Append (", ");
					}
				}

				// Runs outside any transaction and writes no children.
				var cmd = DatabaseConnector.Instance.DatabaseConnection.CreateCommand (sql.ToString (), values);
				cmd.ExecuteNonQuery ();
			}
		}
	}
}
