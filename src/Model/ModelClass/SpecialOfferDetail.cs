/*
 * Flattens a special offer into one level of strings. It holds the slide fields, the file's paths,
 * size, time, type, cover and flags, the action and target, and the three colours that Slider
 * keeps in nested objects.
 */
namespace CaldaTec.Model.ModelClass
{
    public class SpecialOfferDetail
    {
        public string Uuid { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Sort { get; set; }
        public string CoverPath { get; set; }
        public string FilePath { get; set; }
        public string OnlinePath { get; set; }
        public string HlsPath { get; set; }
        public string FileSize { get; set; }
        public string FileTime { get; set; }
        public string FileType { get; set; }
        public string FileCover { get; set; }
        public string Downloadable { get; set; }
        public string Watermarkabel { get; set; }
        public string ActionType { get; set; }
        public string ActionUuid { get; set; }
        public string Target { get; set; }
        public string BackGroundColor { get; set; }
        public string BorderColor { get; set; }
        public string TextColor { get; set; }
    }
}
