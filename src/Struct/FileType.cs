/*
 * Kinds of file content, numbered 0 to 4 in declaration order.
 */
namespace CaldaTec.Struct
{
    public enum FileType
    {
        Image,
        Video,
        Audio,
        Pdf,
        Order
    }
}
