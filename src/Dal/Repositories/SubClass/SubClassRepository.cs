/*
 * Gives sub-class records the generic repository operations over the context passed in, and adds
 * nothing of its own.
 */
using System.Data.Entity;
using CaldaTec.Dal.RepoInfrastructure;

namespace CaldaTec.Dal.Repositories.SubClass
{
    public class SubClassRepository : GenericRepository<Model.DbModels.SubClass>, ISubClassRepository
    {
        public SubClassRepository(DbContext dbContext)
            : base(dbContext)
        {
        }
    }
}
