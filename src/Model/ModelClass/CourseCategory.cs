/*
 * Carries one catalogue entry with its parent's uuid and title, its summary, image, file, statuses
 * and child count, all as strings, plus a list of tags. The class holds data only and has no
 * logic.
 */
using System.Collections.Generic;

namespace CaldaTec.Model.ModelClass
{
    /// <summary>
    /// A course of the catalogue; Price follows ListManagement.IsSaleable's codes.
    /// </summary>
    public class CourseCategory
    {
        public string Uuid { get; set; }
        public string Parent_uuid { get; set; }
        public string Parent_title { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public string Image { get; set; }
        public string File { get; set; }
        /// <summary>
        /// Price is a string, so it is compared as a code and not as a number.
        /// </summary>
        public string Price { get; set; }
        public string Learning_status { get; set; }
        public string Type { get; set; }
        public string Sort { get; set; }
        public string Bookmark { get; set; }
        public string Count_children { get; set; }
        public List<string> Tags { get; set; }
    }
}
