/*
 * Data-access contract over entity types. It covers lookups by key or by predicate, counting, raw
 * query execution, child loading, and single, bulk and batch saves and deletes. Key-based Get,
 * Delete and DeleteAll require IEntity<K>, which ties the key type K to the entity type.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Prinemex.PCL.Core.Database
{
    public interface IEntityDAO
	{
		IEnumerable<T> GetAll<T>() where T : class, new();

		IEnumerable<T> GetAll<T>(Expression<Func<T, bool>> predicate) where T : class, new();

		T Get<K, T>(K id) where T : class, IEntity<K>, new();

		T Get<T>(Expression<Func<T, bool>> predicate) where T : class, new();

		int Count<T>() where T : class, new();

		void Execute<T>(string query, object[] args) where T : class, new();

		void LoadChildren<T>(T entity) where T : class, new();

		void Save<T>(T entity);

		void SaveAll<T>(IEnumerable<T> entities);

		void Delete<K, T>(K id) where T : class, IEntity<K>, new();

		void Delete<T>(T entity);

		void DeleteAll<T>();

		void DeleteAll<T>(IEnumerable<T> entities);

        void DeleteAll<T>(Expression<Func<T, bool>> predicate) where T : class, new();

        void DeleteAll<K, T>(IEnumerable<K> keys) where T : class, IEntity<K>;

		void BatchInsert<T>(System.Collections.IEnumerable entities);
	}
}
