// Stand-in for SQLite.CodeFirst (code-first database initializers for SQLite, not served by NuGet): the
// three strategies the project picks from.
using System.Data.Entity;
using System.Linq;

namespace SQLite.CodeFirst
{
    /// <summary>Creates the tables and seeds only when the database has no tables yet.</summary>
    public class SqliteCreateDatabaseIfNotExists<TContext> : SqliteInitializerBase<TContext>
        where TContext : DbContext
    {
        public SqliteCreateDatabaseIfNotExists(DbModelBuilder modelBuilder)
            : base(modelBuilder)
        {
        }

        public override void InitializeDatabase(TContext context)
        {
            if (!HasTables(context))
            {
                CreateTables(context);
            }
        }
    }

    /// <summary>Drops every table, creates the model's tables and seeds, on each initialization.</summary>
    public class SqliteDropCreateDatabaseAlways<TContext> : SqliteInitializerBase<TContext>
        where TContext : DbContext
    {
        public SqliteDropCreateDatabaseAlways(DbModelBuilder modelBuilder)
            : base(modelBuilder)
        {
        }

        public override void InitializeDatabase(TContext context)
        {
            DropTables(context);
            CreateTables(context);
        }
    }

    /// <summary>
    /// Drops, creates and seeds when the model differs from the one the database was created for; the
    /// model's hash is kept in a table of its own.
    /// </summary>
    public class SqliteDropCreateDatabaseWhenModelChanges<TContext> : SqliteInitializerBase<TContext>
        where TContext : DbContext
    {
        private const string HashTable = "__ModelHash";

        public SqliteDropCreateDatabaseWhenModelChanges(DbModelBuilder modelBuilder)
            : base(modelBuilder)
        {
        }

        public override void InitializeDatabase(TContext context)
        {
            var hash = ModelHash(context);
            var hashTableExists = context.Database.SqlQuery<long>(
                "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = @p0", HashTable).Single() > 0;
            if (hashTableExists && context.Database.SqlQuery<string>("SELECT Hash FROM " + Quote(HashTable)).FirstOrDefault() == hash)
            {
                return;
            }

            DropTables(context);
            CreateTables(context);
            context.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "CREATE TABLE " + Quote(HashTable) + " (Hash TEXT NOT NULL)");
            context.Database.ExecuteSqlCommand("INSERT INTO " + Quote(HashTable) + " (Hash) VALUES (@p0)", hash);
        }
    }
}
