/*
 * Extends the generic downloaded-file repository with one operation that deletes every record
 * whose LocalPath equals a given path.
 */
using System.Data.Entity;
using CaldaTec.Dal.RepoInfrastructure;

namespace CaldaTec.Dal.Repositories.DownloadedFile
{
    public class DownloadedFileRepository : GenericRepository<Model.DbModels.DownloadedFile>, IDownloadedFileRepository
    {
        public DownloadedFileRepository(DbContext dbContext)
            : base(dbContext)
        {
        }

        public void DeleteFileByPath(string path)
        {
            // This only marks the matching rows deleted, and a path with no match removes nothing.
            // A later save stores the deletion.
            Delete(file => file.LocalPath == path);
        }
    }
}
