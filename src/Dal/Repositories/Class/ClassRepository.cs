/*
 * Repository for Class entities: its data operations come from GenericRepository over the supplied
 * context, and it adds nothing beyond implementing IClassRepository.
 */
using System.Data.Entity;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Model.DbModels;

namespace CaldaTec.Dal.Repositories.Class
{
    public class ClassRepository : GenericRepository<Model.DbModels.Class>, IClassRepository
    {
        private readonly DbContext _db;

        public ClassRepository(DbContext dbContext)
           : base(dbContext)
        {
            _db = (_db as QuaviriaDbContext);
        }
    }
}
