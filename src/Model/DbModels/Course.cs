using CaldaTec.Dal.DatabaseContext;

namespace CaldaTec.Model.DbModels
{
    /// <summary>
    /// A course with downloaded files, kept per user for My downloads.
    /// </summary>
    public class Course : BaseEntity
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string UserUuid { get; set; }
    }
}
