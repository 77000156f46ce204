// Stand-in for the SQLiteNetExtensions library (not served by any registry here): relationship
// attributes, the *WithChildren calls on a SQLite.Net connection and the reflection helpers the code
// uses. No class in the code carries a relationship attribute, so there are no children: each call
// acts on the row itself through sqlite-net-pcl.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite.Net;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeDelete = 4
    }

    /// <summary>
    /// Base of the relationship attributes (one-to-many and the like), which the code never uses.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public abstract class RelationshipAttribute : Attribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }
}

namespace SQLiteNetExtensions.Extensions
{
    public static class ReadOperations
    {
        /// <summary>
        /// Fills the relationship properties; there are none to fill.
        /// </summary>
        public static void GetChildren<T>(this SQLiteConnection connection, T element, bool recursive = false)
        {
        }

        /// <summary>
        /// Throws when no row has this key.
        /// </summary>
        public static T GetWithChildren<T>(this SQLiteConnection connection, object pk, bool recursive = false) where T : new()
        {
            connection.GetMapping(typeof(T));
            return connection.Get<T>(pk);
        }

        public static List<T> GetAllWithChildren<T>(this SQLiteConnection connection) where T : new()
        {
            return connection.Table<T>().ToList();
        }
    }

    public static class WriteOperations
    {
        /// <summary>
        /// Sets a key that the database generates on the element.
        /// </summary>
        public static void InsertWithChildren(this SQLiteConnection connection, object element, bool recursive = false)
        {
            connection.GetMapping(element.GetType());
            connection.Insert(element);
        }

        public static void InsertOrReplaceWithChildren(this SQLiteConnection connection, object element, bool recursive = false)
        {
            connection.GetMapping(element.GetType());
            connection.InsertOrReplace(element);
        }

        public static void InsertOrReplaceAllWithChildren(this SQLiteConnection connection, IEnumerable elements, bool recursive = false)
        {
            foreach (var element in elements)
            {
                connection.InsertOrReplaceWithChildren(element, recursive);
            }
        }

        public static void UpdateWithChildren(this SQLiteConnection connection, object element)
        {
            connection.GetMapping(element.GetType());
            connection.Update(element);
        }

        public static void Delete(this SQLiteConnection connection, object element, bool recursive)
        {
            connection.GetMapping(element.GetType());
            connection.Delete(element);
        }

        public static void DeleteAll(this SQLiteConnection connection, IEnumerable elements, bool recursive)
        {
            foreach (var element in elements)
            {
                connection.Delete(element, recursive);
            }
        }

        public static void DeleteAllIds<T>(this SQLiteConnection connection, IEnumerable<object> primaryKeyValues)
        {
            connection.GetMapping(typeof(T));
            foreach (var pk in primaryKeyValues)
            {
                connection.Delete<T>(pk);
            }
        }
    }

    public static class ReflectionExtensions
    {
        /// <summary>
        /// The property marked [PrimaryKey] (from SQLite.Net.Attributes or sqlite-net-pcl), or null.
        /// </summary>
        public static PropertyInfo GetPrimaryKey(this Type type)
        {
            return type.GetRuntimeProperties().FirstOrDefault(property => property.IsDefined(typeof(SQLite.PrimaryKeyAttribute), true));
        }

        /// <summary>
        /// default(type): null, or a boxed zero value.
        /// </summary>
        public static object GetDefault(this Type type)
        {
            return type.GetTypeInfo().IsValueType ? Activator.CreateInstance(type) : null;
        }

        public static IEnumerable<PropertyInfo> GetRelationshipProperties(this Type type)
        {
            return type.GetRuntimeProperties().Where(property => property.IsDefined(typeof(Attributes.RelationshipAttribute), true));
        }

        public static T GetAttribute<T>(this PropertyInfo property) where T : Attribute
        {
            return property.GetCustomAttribute<T>(true);
        }
    }
}
