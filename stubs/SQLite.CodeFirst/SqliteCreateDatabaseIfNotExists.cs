// Stand-in for SQLite.CodeFirst's SqliteCreateDatabaseIfNotExists: only the members CaldaTec calls.
// EF's SQLite provider cannot create a database, so this initializer creates the tables of the
// context's model when the database has none.
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace SQLite.CodeFirst
{
    public class SqliteCreateDatabaseIfNotExists<TContext> : IDatabaseInitializer<TContext> where TContext : DbContext
    {
        /// <summary>
        /// This stub ignores the model builder and builds its tables from the context's store
        /// metadata, whereas SQLite.CodeFirst builds its schema from this builder's model.
        /// </summary>
        public SqliteCreateDatabaseIfNotExists(DbModelBuilder modelBuilder)
        {
        }

        public void InitializeDatabase(TContext context)
        {
            var tableCount = context.Database
                .SqlQuery<long>("SELECT count(*) FROM sqlite_master WHERE type = 'table'").Single();
            if (tableCount > 0) return;

            var storeModel = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace
                .GetItems<EntityContainer>(DataSpace.SSpace).Single();
            foreach (var entitySet in storeModel.EntitySets)
            {
                var keys = entitySet.ElementType.KeyMembers.Select(key => Quote(key.Name)).ToList();
                var columns = entitySet.ElementType.Properties.Select(property =>
                    $"{Quote(property.Name)} {property.TypeName}{(property.Nullable ? "" : " NOT NULL")}");
                context.Database.ExecuteSqlCommand(
                    $"CREATE TABLE {Quote(entitySet.Table)} ({string.Join(", ", columns)}, PRIMARY KEY ({string.Join(", ", keys)}))");
            }
        }

        private static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
