/*
 * Groups the class, subclass, user, downloaded-file and course repositories over one DbContext
 * type. Callers work through these repositories, then persist the changes with Save or SaveAsync.
 * Disposal ends the unit.
 */
using System;
using System.Data.Entity;
using System.Threading.Tasks;
using CaldaTec.Dal.Repositories.Class;
using CaldaTec.Dal.Repositories.DownloadedFile;
using CaldaTec.Dal.Repositories.Course;
using CaldaTec.Dal.Repositories.SubClass;
using CaldaTec.Dal.Repositories.User;

namespace CaldaTec.Dal.RepoInfrastructure
{
    public interface IUnitOfWork<TDbContext> : IDisposable where TDbContext : DbContext
    {
        IClassRepository ClassRepository { get; }
        ISubClassRepository SubClassRepository { get; }
        IUserRepository UserRepository { get; }
        IDownloadedFileRepository DownloadedFileRepository { get; }
        ICourseRepository CourseRepository { get; }
        /// <summary>
        /// Clears the stored data but keeps the user records. The task's bool reports the outcome.
        /// </summary>
        Task<bool> DeleteAllDataExceptUserData();
        bool Save();
        Task<bool> SaveAsync();
    }
}
