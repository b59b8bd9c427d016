/*
 * Owns one database context, created together with the unit, and hands that same context to five
 * repositories. Because they share it, one Save or SaveAsync stores the pending changes of all of
 * them. Both save methods log an exception and return false instead of throwing it. Dispose
 * releases the context, and after that neither the repositories nor the save methods can use it.
 */
using System;
using System.Data.Entity;
using System.Threading.Tasks;
using CaldaTec.Dal.Repositories.Class;
using CaldaTec.Dal.Repositories.Course;
using CaldaTec.Dal.Repositories.DownloadedFile;
using CaldaTec.Dal.Repositories.SubClass;
using CaldaTec.Dal.Repositories.User;
using CaldaTec.Model.DbModels;
using CaldaTec.Public;

namespace CaldaTec.Dal.RepoInfrastructure
{
    public class UnitOfWork<TDbContext> : IUnitOfWork<TDbContext> where TDbContext : DbContext, new()
    {
        private readonly TDbContext _context = new TDbContext();

        public UnitOfWork()
        {
            ClassRepository = new ClassRepository(_context);
            SubClassRepository = new SubClassRepository(_context);
            UserRepository = new UserRepository(_context);
            DownloadedFileRepository = new DownloadedFileRepository(_context);
            CourseRepository = new CourseRepository(_context);
        }

        public IClassRepository ClassRepository { get; }
        public ISubClassRepository SubClassRepository { get; }
        public IUserRepository UserRepository { get; }
        public IDownloadedFileRepository DownloadedFileRepository { get; }
        public ICourseRepository CourseRepository { get; }

        public async Task<bool> DeleteAllDataExceptUserData()
        {
            // Each RemoveRange loads every row of its set to mark it deleted. User rows are left
            // alone. All four deletions are stored by the single SaveAsync below, and its true or
            // false result is returned.
            _context.Set<Course>().RemoveRange(_context.Set<Course>());
            _context.Set<Class>().RemoveRange(_context.Set<Class>());
            _context.Set<SubClass>().RemoveRange(_context.Set<SubClass>());
            _context.Set<DownloadedFile>().RemoveRange(_context.Set<DownloadedFile>());
            return await SaveAsync();
        }

        public bool Save()
        {
            try
            {
                // If SaveChanges throws, the changes stay tracked as pending in the context, so a
                // later save tries them again.
                _context.SaveChanges();
                return true;
            }
            catch (Exception exception)
            {
                Logger.GetInstance().WriteExceptionLog(exception);
                return false;
            }
        }

        public async Task<bool> SaveAsync()
        {
            try
            {
                await _context.SaveChangesAsync();
                return true;
            }
            catch (Exception exception)
            {
                Logger.GetInstance().WriteExceptionLog(exception);
                return false;
            }
        }

        public void Dispose()
        {
            _context.Dispose();
        }
    }
}
