/*
 * A parent entry reduced to its uuid, title and image.
 */
namespace CaldaTec.Model.ModelClass
{
    public class CourseParent
    {
        public string Uuid { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
    }
}
