/*
 * Carries one child entry together with its parent's uuid, title and description, its image, file,
 * price, counts, statuses, bookmark and progress, all as strings, plus a list of tags. It holds
 * data only.
 */
using System.Collections.Generic;

namespace CaldaTec.Model.ModelClass
{
    /// <summary>
    /// A child of a course: a class (type "2") or a sub-class (type "3").
    /// </summary>
    public class CourseClass
    {
        public string Uuid { get; set; }
        public string ParentUuid { get; set; }
        public string ParentTitle { get; set; }
        public string ParentDescription { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        public string File { get; set; }
        public string Price { get; set; }
        public string Learning_status { get; set; }
        public string Introduce_count { get; set; }
        public string Introduce_status { get; set; }
        /// <summary>
        /// The type is compared as a string: "2" and "3" are text, not numbers.
        /// </summary>
        public string Type { get; set; }
        public string Sort { get; set; }
        public string Bookmark { get; set; }
        public string Count_children { get; set; }
        public string Progress_percent { get; set; }
        public List<string> Tags { get; set; }
    }
}
