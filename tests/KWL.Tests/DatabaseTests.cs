/*
 * Tests a small SQLite data layer with xUnit. A Configuration maps entity types and builds a
 * session factory whose sessions save, get, load, merge, update and delete rows, raising paired
 * before and after events on the factory, and also run criteria, named-parameter queries and
 * transactions. A shared DatabaseConnector singleton backs SQLiteEntityDAO and GenericDAO, and
 * InMemoryEntityDAO gives the same DAO interface without a database. Each factory test passes its
 * own database name, so it works on its own file in the shared temporary Folder. Two entity
 * classes share the simple name DbItem, which checks that mapping keeps them in separate tables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prinemex.PCL.Core.Database;
using SQLite.Net;
using SQLite.Net.Attributes;
using SQLite.Net.Platform.XamarinAndroid;
using Xunit;

namespace KWL.Tests
{
    /// <summary>
    /// The key is a string set by the caller, so Save never assigns it, and Merge uses it to decide
    /// between insert and update.
    /// </summary>
    [Table("DbNotes")]
    public class DbNote : IEntity<string>
    {
        [PrimaryKey]
        public string Id { get; set; }

        public string Text { get; set; }
    }

    /// <summary>
    /// Without a Table attribute the table takes the class name, which the raw queries in the
    /// criteria test rely on when they name DbItem.
    /// </summary>
    public class DbItem : IEntity<int>
    {
        /// <summary>
        /// The key is auto-incremented, so the first row saved into a fresh file gets Id 1, as the
        /// session test asserts.
        /// </summary>
        [PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }

        public string Name { get; set; }

        public int Rank { get; set; }
    }

    public class DatabaseTests
    {
        /// <summary>
        /// One folder per test run; it stays, because the connector's single connection outlives
        /// the test that opened it.
        /// </summary>
        private static readonly string Folder = Directory.CreateTempSubdirectory("kwl-db-").FullName;

        /// <summary>
        /// Each test's name becomes its own file in Folder (for example "absolute" becomes
        /// absolute.db), so rows never cross tests. All three entity types are mapped so their
        /// tables exist before any session opens.
        /// </summary>
        private static ISessionFactory BuildFactory(string name)
        {
            return new Configuration(new SQLitePlatformAndroidN(), Folder, name)
                .AddMappedTypes(typeof(DbItem), typeof(DbNote), typeof(Elsewhere.DbItem))
                .BuildSessionFactory();
        }

        [Fact]
        public void SessionSavesGetsLoadsUpdatesAndDeletesWithEvents()
        {
            // Handlers go on the factory, not the session, so they fire for every session it
            // opens.
            var factory = BuildFactory("session");
            var events = new List<string>();
            // The cast to DbItem holds only because this test saves nothing but DbItem.
            factory.Saving += (s, e) => events.Add("saving " + ((DbItem)e.Entity).Name);
            factory.Saved += (s, e) => events.Add("saved");
            factory.Loading += (s, e) => events.Add("loading " + e.Id + " " + e.LoadType);
            factory.Loaded += (s, e) => events.Add("loaded " + e.LoadType);
            factory.Updating += (s, e) => events.Add("updating");
            factory.Updated += (s, e) => events.Add("updated");
            factory.Deleting += (s, e) => events.Add("deleting");
            factory.Deleted += (s, e) => events.Add("deleted");

            using (var session = factory.OpenSession())
            {
                var item = new DbItem { Name = "fan", Rank = 1 };
                // Save returns 1 here and writes the generated key back into the object, so
                // item.Id is set without a reload.
                Assert.Equal(1, session.Save(item));
                Assert.Equal(1, item.Id);

                item.Rank = 5;
                session.Update(item);
                Assert.Equal(5, session.Get<DbItem>(1).Rank);
                // The non-generic Load takes a Type and returns object, and its events carry
                // LoadType Load instead of Get.
                Assert.Equal("fan", ((DbItem)session.Load(typeof(DbItem), 1)).Name);

                session.Delete(item);
                // After the delete, Get returns null. The expected list shows it still raises
                // Loading but no Loaded, so Loaded fires only when a row is found.
                Assert.Null(session.Get<DbItem>(1));
            }

            // The order follows the calls: the update's pair comes before the first Get. Each Get
            // or Load adds a Loading and Loaded pair, apart from the final Get that finds nothing.
            Assert.Equal(new[]
            {
                "saving fan", "saved", "updating", "updated", "loading 1 Get", "loaded Get",
                "loading 1 Load", "loaded Load", "deleting", "deleted", "loading 1 Get"
            }, events);
        }

        [Fact]
        public void MergeInsertsOrUpdatesByKeyAndLoadOfAMissingRowThrows()
        {
            var factory = BuildFactory("merge");
            var updates = 0;
            factory.Updated += (s, e) => updates++;

            using (var session = factory.OpenSession())
            {
                // The first Merge of key "a" inserts, so Updated is not raised. The second Merge
                // of the same key updates the row and raises it once.
                session.Merge(new DbNote { Id = "a", Text = "new" });
                Assert.Equal(0, updates);
                session.Merge(new DbNote { Id = "a", Text = "changed" });
                Assert.Equal(1, updates);
                Assert.Equal("changed", session.Get<DbNote>("a").Text);

                // Deletes by type and key, without an entity instance.
                session.Delete(typeof(DbNote), "a");
                Assert.Null(session.Get(typeof(DbNote), "a"));
                // For the same missing row, Get returns null while Load throws
                // InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => session.Load<DbNote>("a"));
            }
        }

        [Fact]
        public void CriteriaAndQueriesFilterByPredicatesAndNamedParameters()
        {
            using (var session = BuildFactory("criteria").OpenSession())
            {
                // Saves four rows: ranks 1 and 3 are named "odd", ranks 2 and 4 "even", with Ids 1
                // to 4.
                foreach (var rank in new[] { 1, 2, 3, 4 })
                {
                    session.Save(new DbItem { Name = rank % 2 == 0 ? "even" : "odd", Rank = rank });
                }

                // Each Add narrows the criteria further. Name "even" and Rank above 2 leaves only
                // rank 4, so Count is 1.
                var criteria = session.CreateCriteria<DbItem>().Add(i => i.Name == "even").Add(i => i.Rank > 2);
                Assert.Equal(1, criteria.Count());
                Assert.Equal(4, criteria.List().Single().Rank);

                // The entity type is known only at run time; the predicate is written against IEntity.
                var byType = session.CreateCriteria<IEntity<int>>(typeof(DbItem)).Add(e => e.Id > 2);
                // Id above 2 matches Ids 3 and 4. The list is sorted before comparing because its
                // order is not asserted.
                Assert.Equal(2, byType.Count());
                Assert.Equal(new[] { 3, 4 }, byType.List().Select(e => e.Id).OrderBy(id => id));

                // A type of the same simple name in another namespace reads its own table.
                session.Save(new Elsewhere.DbItem { Id = 1, Name = "elsewhere" });
                // Both tables now hold a row with Id 1. The DbItem one is rank 1, named "odd", and
                // the Elsewhere one is unchanged by it.
                Assert.Equal("odd", ((DbItem)session.Get(typeof(DbItem), 1)).Name);
                Assert.Equal("elsewhere", ((Elsewhere.DbItem)session.Get(typeof(Elsewhere.DbItem), 1)).Name);
                // The Elsewhere table holds only the single row just saved.
                Assert.Single(session.CreateCriteria<IEntity<int>>(typeof(Elsewhere.DbItem)).List());

                // Parameters are named with a colon prefix, and SetString takes the name including
                // the colon.
                var update = session.CreateQuery("UPDATE DbItem SET Name = :name WHERE Name = :old");
                // ExecuteUpdate returns the number of rows changed: the two "even" rows.
                Assert.Equal(2, update.SetString(":name", "odd").SetString(":old", "even").ExecuteUpdate());
                // After the update all four rows are "odd". UniqueResult reads the single scalar
                // that COUNT returns.
                Assert.Equal(4, session.CreateQuery("SELECT COUNT(*) FROM DbItem WHERE Name = :name")
                    .SetString(":name", "odd").UniqueResult<int>());
            }
        }

        [Fact]
        public void TransactionsCommitOnRequestAndRollBackOtherwise()
        {
            var factory = BuildFactory("transactions");
            using (var session = factory.OpenSession())
            {
                // Commit inside the using block keeps the "kept" row when the transaction is
                // disposed.
                using (var committed = session.BeginTransaction())
                {
                    session.Save(new DbNote { Id = "kept" });
                    committed.Commit();
                }

                // A block left by an exception before Commit keeps none of its work.
                Assert.Throws<InvalidOperationException>((Action)(() =>
                {
                    // Disposing the transaction without Commit, here because an exception leaves
                    // the block, rolls back the "failed" row.
                    using (session.BeginTransaction())
                    {
                        session.Save(new DbNote { Id = "failed" });
                        throw new InvalidOperationException("failed");
                    }
                }));

                // An explicit Rollback drops "dropped" without a using block.
                var transaction = session.BeginTransaction();
                session.Save(new DbNote { Id = "dropped" });
                transaction.Rollback();
            }

            // A second session reads the same file, so the checks see what reached the database
            // and not what one session still holds.
            using (var session = factory.OpenSession())
            {
                Assert.NotNull(session.Get<DbNote>("kept"));
                Assert.Null(session.Get<DbNote>("dropped"));
                Assert.Null(session.Get<DbNote>("failed"));
            }
        }

        [Fact]
        public void ConnectorServesEntityDaoAndGenericDaoOnOneConnection()
        {
            // Instance is shared by the whole process. The platform and path set on it become the
            // connection that SQLiteEntityDAO and GenericDAO use, since neither takes a connector.
            var connector = DatabaseConnector.Instance;
            connector.SQLitePlatform = new SQLitePlatformAndroidN();
            connector.DatabasePath = Path.Combine(Folder, "connector.db");
            connector.CreateTables(new List<Type> { typeof(DbNote) });

            IEntityDAO dao = new SQLiteEntityDAO();
            // Clears the table first, so the counts below start from zero whatever the file
            // already holds.
            dao.DeleteAll<DbNote>();
            dao.SaveAll(new[] { new DbNote { Id = "a", Text = "x" }, new DbNote { Id = "b", Text = "y" } });
            // BatchInsert with the existing key "b" replaces that row: the count stays at 3 and
            // b's Text becomes "z".
            dao.BatchInsert<DbNote>(new[] { new DbNote { Id = "b", Text = "z" }, new DbNote { Id = "c", Text = "z" } });

            Assert.Equal(3, dao.Count<DbNote>());
            Assert.Equal("z", dao.Get<string, DbNote>("b").Text);
            Assert.Equal(new[] { "b", "c" }, dao.GetAll<DbNote>(n => n.Text == "z").Select(n => n.Id).OrderBy(id => id));

            dao.Delete<string, DbNote>("a");
            // Deleting a key that has no row does not throw.
            dao.Delete<string, DbNote>("missing");
            Assert.Null(dao.Get<DbNote>(n => n.Id == "a"));
            dao.DeleteAll<string, DbNote>(new[] { "b" });
            // GenericDAO's static methods read through the same singleton connection as the DAO
            // instance.
            Assert.Equal(new[] { "c" }, GenericDAO<DbNote>.GetAll().Select(n => n.Id));

            dao.DeleteAll<DbNote>(n => n.Text == "z");
            Assert.Equal(0, GenericDAO<DbNote>.Count());

            // An empty batch inserts nothing, and one beyond SQLite's limit of bound parameters
            // inserts every row.
            dao.BatchInsert<DbNote>(new DbNote[0]);
            // 20000 rows, each bound with its own parameters, go past that limit and still all
            // arrive.
            dao.BatchInsert<DbNote>(Enumerable.Range(0, 20000).Select(i => new DbNote { Id = "n" + i }).ToList());
            Assert.Equal(20000, dao.Count<DbNote>());
        }

        [Fact]
        public void ConnectorWithoutPlatformOrPathRefusesToConnect()
        {
            // A new connector, separate from Instance, throws SQLiteException when the connection
            // is requested with neither platform nor path, and again with only the platform set.
            var connector = new DatabaseConnector();
            Assert.Throws<SQLiteException>(() => connector.DatabaseConnection);

            connector.SQLitePlatform = new SQLitePlatformAndroidN();
            Assert.Throws<SQLiteException>(() => connector.DatabaseConnection);
        }

        [Fact]
        public void FactoryAndConnectorCreateAMissingAbsoluteFolder()
        {
            // Neither nested folder exists yet. Building the factory creates them along with the
            // file named after the database name plus ".db".
            var directory = Path.Combine(Folder, "new", "factory");
            new Configuration(new SQLitePlatformAndroidN(), directory, "absolute").AddMappedTypes(typeof(DbNote)).BuildSessionFactory();
            Assert.True(File.Exists(Path.Combine(directory, "absolute.db")));

            // Setting DatabasePath alone creates the folder, before any connection is requested.
            new DatabaseConnector().DatabasePath = Path.Combine(Folder, "new", "connector", "connector.db");
            Assert.True(Directory.Exists(Path.Combine(Folder, "new", "connector")));
        }

        [Fact]
        public void InMemoryDaoKeepsEachEntityOnceAndFindsItByKey()
        {
            // Saving the same instance twice keeps one entry. Assert.Same shows that Get returns
            // the very object that was saved.
            IEntityDAO dao = new InMemoryEntityDAO();
            var a = new DbNote { Id = "a" };
            dao.Save(a);
            dao.Save(a);
            dao.BatchInsert<DbNote>(new[] { new DbNote { Id = "b" }, new DbNote { Id = "c" } });

            Assert.Equal(3, dao.Count<DbNote>());
            Assert.Same(a, dao.Get<string, DbNote>("a"));
            Assert.Null(dao.Get<string, DbNote>("missing"));

            dao.Delete<string, DbNote>("a");
            dao.DeleteAll<string, DbNote>(new[] { "b" });
            Assert.Equal(new[] { "c" }, dao.GetAll<DbNote>().Select(n => n.Id));

            // The predicate delete removes d and e, the only rows with Text "z", and leaves c.
            dao.SaveAll(new[] { new DbNote { Id = "d", Text = "z" }, new DbNote { Id = "e", Text = "z" } });
            dao.DeleteAll<DbNote>(n => n.Text == "z");
            Assert.Equal(new[] { "c" }, dao.GetAll<DbNote>().Select(n => n.Id));
        }
    }
}

namespace KWL.Tests.Elsewhere
{
    /// <summary>
    /// Same simple name as <see cref="KWL.Tests.DbItem"/>, in a table of its own.
    /// </summary>
    [Table("ElsewhereItems")]
    public class DbItem : IEntity<int>
    {
        /// <summary>
        /// The key is not auto-incremented, so the test sets Id 1 itself.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
