/*
 * Holds a wallet charge reply as two strings: a Url and a Status.
 */
namespace CaldaTec.Model.ModelClass
{
    public class Wallet_Charge_Response
    {
        public string Url { get; set; }
        public string Status { get; set; }
    }
}
