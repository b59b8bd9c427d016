/*
 * Repository contract for sub-classes, adding nothing to the generic operations.
 */
using CaldaTec.Dal.RepoInfrastructure;

namespace CaldaTec.Dal.Repositories.SubClass
{
    public interface ISubClassRepository : IGenericRepository<Model.DbModels.SubClass>
    {
    }
}
