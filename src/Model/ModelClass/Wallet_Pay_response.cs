/*
 * A wallet payment reply, holding Statue and Message as strings.
 */
namespace CaldaTec.Model.ModelClass
{
    public class Wallet_Pay_response
    {
        public string Statue { get; set; }
        public string Message { get; set; }
    }
}
