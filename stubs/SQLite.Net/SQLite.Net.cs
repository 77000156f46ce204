// Stand-in for the SQLite.Net-PCL library and its Android platform package (not served by any
// registry here): the SQLite.Net names the code uses, handing the work on to sqlite-net-pcl
// (namespace SQLite), whose connection, command and query classes do the real work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using SQLite.Net.Interop;
using SQLiteNetExtensions.Extensions;

namespace SQLite.Net
{
    public class SQLiteConnection : global::SQLite.SQLiteConnection
    {
        /// <summary>
        /// The platform chose the native library in SQLite.Net-PCL; sqlite-net-pcl brings its own,
        /// so the platform is not used.
        /// </summary>
        public SQLiteConnection(ISQLitePlatform platform, string databasePath, Interop.SQLiteOpenFlags openFlags)
            : base(databasePath, (global::SQLite.SQLiteOpenFlags)openFlags)
        {
        }

        /// <summary>
        /// Declared on this class because the code calls it by reflection on the connection's own
        /// methods.
        /// </summary>
        public new TableQuery<T> Table<T>() where T : new()
        {
            return new TableQuery<T>(base.Table<T>());
        }

        public CreateTableResult CreateTable(Type type)
        {
            return base.CreateTable(type, MappingFlags(type));
        }

        public TableMapping GetMapping(Type type)
        {
            return base.GetMapping(type, MappingFlags(type));
        }

        public TableMapping GetMapping<T>()
        {
            return GetMapping(typeof(T));
        }

        /// <summary>
        /// Null when no row has this key.
        /// </summary>
        public new T Find<T>(object pk) where T : new()
        {
            GetMapping(typeof(T));
            return base.Find<T>(pk);
        }

        /// <summary>
        /// Declared beside Find by key so that calls with a predicate still choose this overload.
        /// </summary>
        public new T Find<T>(Expression<Func<T, bool>> predicate) where T : new()
        {
            return base.Find<T>(predicate);
        }

        public new SQLiteCommand CreateCommand(string cmdText, params object[] ps)
        {
            return (SQLiteCommand)base.CreateCommand(cmdText, ps);
        }

        protected override global::SQLite.SQLiteCommand NewCommand()
        {
            return new SQLiteCommand(this);
        }

        /// <summary>
        /// sqlite-net-pcl knows a key only by its own [PrimaryKey], not by the subclass in
        /// SQLite.Net.Attributes; it can also take the property named Id as the key, which is
        /// where the entities carry it. sqlite-net-pcl keeps one mapping per type for all
        /// connections, and asking with these flags replaces one made without them.
        /// </summary>
        private static CreateFlags MappingFlags(Type type)
        {
            var key = type.GetPrimaryKey();
            if (key == null || !key.IsDefined(typeof(Attributes.PrimaryKeyAttribute), true))
            {
                return CreateFlags.None;
            }
            if (!string.Equals(key.Name, "Id", StringComparison.OrdinalIgnoreCase))
            {
                throw new NotSupportedException("The stand-in maps [PrimaryKey] only on a property named Id: " + type.FullName + "." + key.Name);
            }
            return CreateFlags.ImplicitPK;
        }
    }

    public class SQLiteCommand : global::SQLite.SQLiteCommand
    {
        public SQLiteCommand(global::SQLite.SQLiteConnection connection) : base(connection)
        {
        }
    }

    /// <summary>
    /// Lazy query; Where is translated to SQL by member name and runs when enumerated or counted.
    /// Where and Count are declared here because the code calls them by reflection on this type.
    /// </summary>
    public class TableQuery<T> : IEnumerable<T>
    {
        private readonly global::SQLite.TableQuery<T> _query;

        internal TableQuery(global::SQLite.TableQuery<T> query)
        {
            _query = query;
        }

        public TableQuery<T> Where(Expression<Func<T, bool>> predicate)
        {
            return new TableQuery<T>(_query.Where(predicate));
        }

        public int Count()
        {
            return _query.Count();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _query.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class SQLiteException : global::SQLite.SQLiteException
    {
        protected SQLiteException(Interop.Result result, string message)
            : base((global::SQLite.SQLite3.Result)result, message)
        {
        }

        public static SQLiteException New(Interop.Result result, string message)
        {
            return new SQLiteException(result, message);
        }
    }
}

namespace SQLite.Net.Interop
{
    /// <summary>
    /// The native SQLite of a platform; only handed to the connection.
    /// </summary>
    public interface ISQLitePlatform
    {
    }

    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadWrite = (int)global::SQLite.SQLiteOpenFlags.ReadWrite,
        Create = (int)global::SQLite.SQLiteOpenFlags.Create,
        FullMutex = (int)global::SQLite.SQLiteOpenFlags.FullMutex,
        SharedCache = (int)global::SQLite.SQLiteOpenFlags.SharedCache
    }

    public enum Result
    {
        Error = (int)global::SQLite.SQLite3.Result.Error
    }
}

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : global::SQLite.TableAttribute
    {
        public TableAttribute(string name) : base(name)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : global::SQLite.PrimaryKeyAttribute
    {
    }
}

namespace SQLite.Net.Platform.XamarinAndroid
{
    public class SQLitePlatformAndroidN : ISQLitePlatform
    {
    }
}
