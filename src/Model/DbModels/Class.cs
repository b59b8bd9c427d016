using CaldaTec.Dal.DatabaseContext;

namespace CaldaTec.Model.DbModels
{
    /// <summary>
    /// A class of a downloaded course; HasSubClass tells whether its files hang on sub-classes.
    /// </summary>
    public class Class : BaseEntity
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string CourseUuid { get; set; }
        public string UserUuid { get; set; }
        public bool HasSubClass { get; set; }
    }
}
