/*
 * Repository contract for courses, adding nothing to the generic operations.
 */
using CaldaTec.Dal.RepoInfrastructure;

namespace CaldaTec.Dal.Repositories.Course
{
    public interface ICourseRepository : IGenericRepository<Model.DbModels.Course>
    {
    }
}
