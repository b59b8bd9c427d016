/*
 * Gives user records the generic repository operations over the context passed in, and adds
 * nothing.
 */
using System.Data.Entity;
using CaldaTec.Dal.RepoInfrastructure;

namespace CaldaTec.Dal.Repositories.User
{
    public class UserRepository : GenericRepository<Model.DbModels.User>, IUserRepository
    {
        public UserRepository(DbContext dbContext)
            : base(dbContext)
        {
        }
    }
}
