using System;
using System.IO;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Public;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CaldaTec.Tests
{
    /// <summary>
    /// Points the program at a new SQLite file in a temporary folder, as DecryptConfiguration
    /// would with the decrypted connection string.
    /// </summary>
    public static class LocalDatabase
    {
        public static void UseNewFile()
        {
            var folder = Path.Combine(Path.GetTempPath(), "caldatec-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            ResourceReader.GetInstance().SetDbConfig($"Data Source={Path.Combine(folder, "caldatec.db")}");
        }

        public static UnitOfWork<QuaviriaDbContext> Open() => new UnitOfWork<QuaviriaDbContext>();
    }
}
