using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace CaldaTec.Dal.DatabaseContext
{
    /// <summary>
    /// Registers System.Data.SQLite and its EF6 provider in code, since .NET has no machine
    /// configuration to find them in. EF picks this class up from the context's assembly.
    /// </summary>
    public class QuaviriaDbConfiguration : DbConfiguration
    {
        public QuaviriaDbConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite",
                (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
        }
    }
}
