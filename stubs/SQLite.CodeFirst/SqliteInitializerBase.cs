// Stand-in for SQLite.CodeFirst (code-first database initializers for SQLite, not served by NuGet): what
// the three initializers share. The tables come from the store model of the context's code-first model.
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SQLite.CodeFirst
{
    public abstract class SqliteInitializerBase<TContext> : IDatabaseInitializer<TContext>
        where TContext : DbContext
    {
        protected SqliteInitializerBase(DbModelBuilder modelBuilder)
        {
            ModelBuilder = modelBuilder;
        }

        /// <summary>The builder the context configures its model on.</summary>
        protected DbModelBuilder ModelBuilder { get; }

        public abstract void InitializeDatabase(TContext context);

        /// <summary>Adds data to a newly created database; saved right after.</summary>
        protected virtual void Seed(TContext context)
        {
        }

        /// <summary>True when the database holds any table.</summary>
        internal static bool HasTables(TContext context)
        {
            return context.Database.SqlQuery<long>("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'").Single() > 0;
        }

        /// <summary>Creates the model's tables, then seeds and saves.</summary>
        internal void CreateTables(TContext context)
        {
            foreach (var statement in CreateScript(context))
            {
                context.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, statement);
            }

            Seed(context);
            context.SaveChanges();
        }

        /// <summary>Drops every table of the database, with foreign keys off meanwhile.</summary>
        internal static void DropTables(TContext context)
        {
            var database = context.Database;
            var foreignKeys = database.SqlQuery<long>("PRAGMA foreign_keys").Single();
            database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "PRAGMA foreign_keys = OFF");
            var tables = database.SqlQuery<string>("SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite_%'").ToList();
            foreach (var table in tables)
            {
                database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "DROP TABLE " + Quote(table));
            }

            database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "PRAGMA foreign_keys = " + foreignKeys);
        }

        /// <summary>A hash of the CREATE statements, which changes with the model.</summary>
        internal static string ModelHash(TContext context)
        {
            using (var sha = SHA256.Create())
            {
                var script = string.Join(";\n", CreateScript(context));
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(script)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>One CREATE TABLE statement for each table of the store model, with its keys.</summary>
        internal static List<string> CreateScript(TContext context)
        {
            var container = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace
                .GetItems<EntityContainer>(DataSpace.SSpace).Single();
            var foreignKeys = container.BaseEntitySets.OfType<AssociationSet>()
                .Where(a => a.ElementType.Constraint != null)
                .Select(a => new
                {
                    a.ElementType.Constraint,
                    Dependent = a.AssociationSetEnds[a.ElementType.Constraint.ToRole.Name].EntitySet,
                    Principal = a.AssociationSetEnds[a.ElementType.Constraint.FromRole.Name].EntitySet
                })
                .ToList();

            var statements = new List<string>();
            foreach (var set in container.BaseEntitySets.OfType<EntitySet>())
            {
                var keys = set.ElementType.KeyProperties;
                var autoIncrement = keys.Count == 1
                    && keys[0].StoreGeneratedPattern == StoreGeneratedPattern.Identity
                    && keys[0].TypeName.ToLowerInvariant().Contains("int");
                var lines = set.ElementType.Properties.Select(p =>
                    autoIncrement && p == keys[0]
                        ? Quote(p.Name) + " INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT"
                        : Quote(p.Name) + " " + ColumnType(p) + (p.Nullable ? string.Empty : " NOT NULL"))
                    .ToList();
                if (!autoIncrement && keys.Count > 0)
                {
                    lines.Add("PRIMARY KEY (" + string.Join(", ", keys.Select(k => Quote(k.Name))) + ")");
                }

                foreach (var fk in foreignKeys.Where(f => f.Dependent == set))
                {
                    lines.Add("FOREIGN KEY (" + string.Join(", ", fk.Constraint.ToProperties.Select(p => Quote(p.Name)))
                        + ") REFERENCES " + Quote(TableName(fk.Principal))
                        + " (" + string.Join(", ", fk.Constraint.FromProperties.Select(p => Quote(p.Name))) + ")"
                        + (fk.Constraint.FromRole.DeleteBehavior == OperationAction.Cascade ? " ON DELETE CASCADE" : string.Empty));
                }

                statements.Add("CREATE TABLE " + Quote(TableName(set)) + " (" + string.Join(", ", lines) + ")");
            }

            return statements;
        }

        internal static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>The store type with its length; a type that names its own size (as "(max)") keeps only its name.</summary>
        private static string ColumnType(EdmProperty property)
        {
            var paren = property.TypeName.IndexOf('(');
            if (paren >= 0)
            {
                return property.TypeName.Substring(0, paren);
            }

            return property.TypeName + (property.MaxLength.HasValue && !property.IsMaxLength ? "(" + property.MaxLength + ")" : string.Empty);
        }

        private static string TableName(EntitySet set)
        {
            return set.Table ?? set.Name;
        }
    }
}
