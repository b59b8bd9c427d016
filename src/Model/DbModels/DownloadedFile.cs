using CaldaTec.Dal.DatabaseContext;

namespace CaldaTec.Model.DbModels
{
    /// <summary>
    /// A downloaded file: its local copy, and the class or sub-class it belongs to.
    /// </summary>
    public class DownloadedFile : BaseEntity
    {
        public string LocalPath { get; set; }
        public string Size { get; set; }
        public string Time { get; set; }
        public string Title { get; set; }
        public string UserUuid { get; set; }
        public string ClassUuid { get; set; }
        public string SubClassUuid { get; set; }
        public string FileUuid { get; set; }
    }
}
