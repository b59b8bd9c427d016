/*
 * A message with its status, date and Message_count, all held as strings.
 */
namespace CaldaTec.Model.ModelClass
{
    public class Message
    {
        public string Uuid { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string Status { get; set; }
        public string Date { get; set; }
        public string Message_count { get; set; }
    }
}
