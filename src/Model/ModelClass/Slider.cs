/*
 * Describes slide data for reading from JSON with Newtonsoft.Json. Two nested types hold a slide's
 * colours and its file. Only the background colour maps to a key of a different name; every other
 * member matches its key by name.
 */
using Newtonsoft.Json;

namespace CaldaTec.Model.ModelClass
{
    /// <summary>
    /// A home-page slide, banner or special offer. Its members take the keys of the slide replies.
    /// </summary>
    public class Slider
    {
        public string Uuid { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Sort { get; set; }
        public string Cover { get; set; }
        public string Action_Type { get; set; }
        public string Action_Uuid { get; set; }
        public string Target { get; set; }
        /// <summary>
        /// Color and File are nested objects in the reply. A slide without one of them leaves that
        /// property null.
        /// </summary>
        public SliderColor Color { get; set; }
        public SliderFile File { get; set; }

        public class SliderColor
        {
            public string Text { get; set; }
            /// <summary>
            /// The key is bg. Without this attribute, Background would stay null.
            /// </summary>
            [JsonProperty("bg")]
            public string Background { get; set; }
            public string Border { get; set; }
        }

        public class SliderFile
        {
            public string Cover { get; set; }
            public string Path { get; set; }
            public string Hls_path { get; set; }
            public string Online_Path { get; set; }
            public string Type { get; set; }
            public string Size { get; set; }
            /// <summary>
            /// The lower-case name still matches a Time key, because Newtonsoft.Json falls back to
            /// a case-insensitive match when there is no exact one.
            /// </summary>
            public string time { get; set; }
            public string Downloadable { get; set; }
            public string Watermarkable { get; set; }
        }
    }
}
