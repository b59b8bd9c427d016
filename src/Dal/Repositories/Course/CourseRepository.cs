/*
 * Repository for Course entities: its data operations come from GenericRepository over the
 * supplied context, and it adds nothing beyond implementing ICourseRepository.
 */
using System.Data.Entity;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Model.DbModels;

namespace CaldaTec.Dal.Repositories.Course
{
    public class CourseRepository : GenericRepository<Model.DbModels.Course>,ICourseRepository
    {
        private readonly DbContext _db;

        public CourseRepository(DbContext dbContext)
           : base(dbContext)
        {
            _db = (_db as QuaviriaDbContext);
        }
    }
}
