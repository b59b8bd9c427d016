/*
 * Adds removal by file path to the generic repository for downloaded-file entities.
 */
using CaldaTec.Model.DbModels;

namespace CaldaTec.Dal.Repositories.DownloadedFile
{
    public interface IDownloadedFileRepository : CaldaTec.Dal.RepoInfrastructure.IGenericRepository<CaldaTec.Model.DbModels.DownloadedFile>
    {
        void DeleteFileByPath(string path);
    }
}
