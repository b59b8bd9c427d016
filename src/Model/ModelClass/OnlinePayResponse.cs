/*
 * Holds a payment reply as two strings: a Url and a Status.
 */
namespace CaldaTec.Model.ModelClass
{
    public class OnlinePayResponse
    {
        public string Url { get; set; }
        public string Status { get; set; }
    }
}
