namespace CaldaTec.Model.ModelClass
{
    /// <summary>
    /// A file of a course; Path and Online_path come encrypted with the UrlKey.
    /// </summary>
    public class CourseFile
    {
        public string Uuid { get; set; }
        public string Title { get; set; }
        public string Bookmark { get; set; }
        public string Downloadable { get; set; }
        public string Hls_path { get; set; }
        public string Online_path { get; set; }
        public string Path { get; set; }
        public string Size { get; set; }
        public string Time { get; set; }
        public string Type { get; set; }
        public string Watermarkabel { get; set; }
        public string Coverpath { get; set; }
    }
}
