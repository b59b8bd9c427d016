/*
 * Describes one class: its price, image, counts, statuses, bookmark and progress, all as strings,
 * together with a list of Slider entries.
 */
using System.Collections.Generic;

namespace CaldaTec.Model.ModelClass
{
    public class ClassInformation
    {
        public string Uuid { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Price { get; set; }
        public string Image { get; set; }
        public string Introduce_count { get; set; }
        public string Introduce_status { get; set; }
        public string Remember_status { get; set; }
        public string Continuous { get; set; }
        public string UserAccessCount { get; set; }
        public string Bookmark { get; set; }
        public string Progress_percent { get; set; }
        /// <summary>
        /// Each entry has the same shape as a home-page slide, including the nested colour and file
        /// objects.
        /// </summary>
        public List<Slider> Slider { get; set; }
    }
}
