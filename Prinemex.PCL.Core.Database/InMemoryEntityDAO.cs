using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Prinemex.PCL.Core.Database
{
	/// <summary>
	/// An in-memory implementation of <see cref="IEntityDAO"/>. All data provided are purely
	/// stored in-memory.
	/// </summary>
	public partial class InMemoryEntityDAO : IEntityDAO
	{
		/// <summary>
		/// The database itself, stored in memory.
		/// </summary>
		/// <remarks>Each 'table' is represented by a type.</remarks>
		private readonly IDictionary<Type, IList<object>> _database = new Dictionary<Type, IList<object>> ();

		/// <see cref="IEntityDAO.GetAll{T}"/>
		public IEnumerable<T> GetAll<T> () where T : class, new()
		{
			IList<object> table = GetTable<T> ();
			// Cast is lazy, so callers see later changes to the table until they copy the result.
			return table.Cast<T> ();
		}

		/// <see cref="IEntityDAO.GetAll{T}(Expression{Func{T, bool}})"/>
		public IEnumerable<T> GetAll<T> (Expression<Func<T, bool>> predicate) where T : class, new()
		{
			IList<object> table = GetTable<T> ();
			// The predicate is compiled on every call and runs in memory, not as SQL.
			return table.Cast<T> ().Where (predicate.Compile ());
		}

		/// <see cref="IEntityDAO.Get{T}"/>
		public T Get<T> (Expression<Func<T, bool>> predicate) where T : class, new()
		{
			IList<object> table = GetTable<T> ();
			return table.Cast<T> ().FirstOrDefault (predicate.Compile ());
		}

		/// <see cref="IEntityDAO.Count{T}()"/>
		public int Count<T> () where T : class, new()
		{
			IList<object> table = GetTable<T> ();
			// Reads the list size directly; asking for an unused type creates an empty table and
			// returns zero.
			return table.Count;
		}

		/// <see cref="IEntityDAO.LoadChildren{T}"/>
		public void LoadChildren<T> (T entity) where T : class, new()
		{
			// Do nothing, because you're working on memory anyway.
		}

		/// <see cref="IEntityDAO.Execute{T}"/>
		public void Execute<T> (string query, object[] args) where T : class, new()
		{
			// There is no SQL engine behind this DAO, so raw queries always fail.
			throw new NotSupportedException ("This methods is not supported by this DAO!");
		}

		/// <see cref="IEntityDAO.Save{T}"/>
		public void Save<T> (T entity)
		{
			IList<object> table = GetTable<T> ();
			// Remove uses the entity's equality; without an Equals override, only the same
			// instance replaces itself, and an equal copy with another reference is added as a
			// second entry.
			table.Remove (entity); // Remove first, object gets only saved once.
			table.Add (entity);
		}

		/// <see cref="IEntityDAO.SaveAll{T}"/>
		public void SaveAll<T> (IEnumerable<T> entities)
		{
			foreach (T entity in entities)
			{
				Save (entity);
			}
		}

		/// <see cref="IEntityDAO.Delete{K,T}"/>
		public void Delete<K, T> (K id) where T : class, IEntity<K>, new()
		{
			// Get<K,T> lies in InMemoryEntityDAO.GetAndBatchInsert.cs and compares the Id with Equals.
			T entity = Get<K, T> (id);
			if (entity != null)
			{
				Delete (entity);
			}
		}

		/// <see cref="IEntityDAO.Delete{T}"/>
		public void Delete<T> (T entity)
		{
			IList<object> table = GetTable<T> ();

			// Fast removal of existing item.
			if (table.Contains (entity))
			{
				table.Remove (entity);
			}
		}

		/// <see cref="IEntityDAO.DeleteAll{T}"/>
		public void DeleteAll<T> (IEnumerable<T> entities)
		{
			foreach (T entity in entities)
			{
				Delete (entity);
			}
		}

		/// <see cref="IEntityDAO.DeleteAll{T}"/>
		public void DeleteAll<T> ()
		{
			IList<object> table = GetTable<T> ();
			table.Clear ();
		}

		/// <see cref="IEntityDAO.DeleteAll{T}(Expression{Func{T, bool}})"/>
		public void DeleteAll<T> (Expression<Func<T, bool>> predicate) where T : class, new()
		{
			// GetAll is lazy over the same list Delete changes, so the matches are copied first.
			IEnumerable<T> entities = GetAll (predicate).ToList ();
			DeleteAll (entities);
		}

		/// <summary>
		/// Deletes all objects of type <typeparamref name="T"/> with one of the keys of type <typeparamref name="K"/>.
		/// </summary>
		/// <param name="keys">The keys of the objects to delete.</param>
		/// <typeparam name="K">Primary key type.</typeparam>
		/// <typeparam name="T">Object type.</typeparam>
		public void DeleteAll<K, T> (IEnumerable<K> keys) where T : class, IEntity<K>
		{
			IList<object> table = GetTable<T> ();

			// Iterate the list in reverse because removing items on the fly does not
			// invalidate the list or throw an exceptio 'System.InvalidOperationException: Collection was modified.'
			for (int i = table.Count - 1; i >= 0; i--)
			{
				T entity = (T) table [i];
				// Contains walks the key sequence once per row, so cost is rows times keys; a lazy
				// key sequence is enumerated again every time.
				if (keys.Contains (entity.Id))
				{
					table.RemoveAt (i);
				}
			}
		}

		/// <summary>
		/// Gets a table stored in memory. If no such table exists, an empty one is created.
		/// </summary>
		/// <typeparam name="T">Type/Entity associated with the table.</typeparam>
		private IList<object> GetTable<T> ()
		{
			Type type = typeof (T);
			// Tables are created on first access, including on reads, and are never removed.
			if (!_database.ContainsKey (type))
			{
				_database [type] = new List<object> ();
			}
			return _database [type];
		}
	}
}
