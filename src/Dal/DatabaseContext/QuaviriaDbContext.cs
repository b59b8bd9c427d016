/*
 * Entity Framework context over a SQLite connection built from ResourceReader's database config,
 * exposing tables for users, downloaded files, courses, classes and subclasses. When the model is
 * built, it registers a SQLite.CodeFirst initializer that creates the schema if the database does
 * not exist yet.
 */
using System.Data.Entity;
using System.Data.SQLite;
using SQLite.CodeFirst;
using CaldaTec.Model.DbModels;
using CaldaTec.Public;

namespace CaldaTec.Dal.DatabaseContext
{
    public class QuaviriaDbContext : DbContext
    {
        /// <summary>
        /// Passing true means disposing the context also disposes the SQLite connection.
        /// </summary>
        public QuaviriaDbContext()
            : base(new SQLiteConnection(ResourceReader.GetInstance().GetDbConfig()),
                true)
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {

            // The initializer takes the model builder so it can derive tables from these mapped
            // DbSet entity types.
            var sqliteConnectionInitializer = new SqliteCreateDatabaseIfNotExists<QuaviriaDbContext>(modelBuilder);

            Database.SetInitializer(sqliteConnectionInitializer);
        }

        public DbSet<User> Users { get; set; }

        public DbSet<DownloadedFile> DownloadedFiles { get; set; }

        public DbSet<Course> Courses { get; set; }

        public DbSet<Class> Classes { get; set; }

        public DbSet<SubClass> SubClasses { get; set; }

    }
}
