/*
 * Repository contract for users, adding nothing to the generic operations.
 */
using CaldaTec.Dal.RepoInfrastructure;

namespace CaldaTec.Dal.Repositories.User
{
    public interface IUserRepository : IGenericRepository<Model.DbModels.User>
    {
    }
}
