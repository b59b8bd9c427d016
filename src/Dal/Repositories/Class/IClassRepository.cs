/*
 * Repository contract for classes, adding nothing to the generic operations.
 */
using CaldaTec.Dal.RepoInfrastructure;

namespace CaldaTec.Dal.Repositories.Class
{
    public interface IClassRepository : IGenericRepository<Model.DbModels.Class>
    {
    }
}
