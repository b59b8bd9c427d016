/*
 * Pairs a file path with the path of its cover image.
 */
namespace CaldaTec.Model.ModelClass
{
    public class AudioFile
    {
        public string FilePath { get; set; }
        public string CoverPath { get; set; }
    }
}
