/*
 * One wallet entry. Its kind is a TransactionType value, and everything else is a string.
 */
using CaldaTec.Enum;

namespace CaldaTec.Model.ModelClass
{
    public class Wallet_History
    {
        public string Index { get; set; }
        public string Amount { get; set; }
        public TransactionType Type { get; set; }
        public string Name_value { get; set; }
        public string Created_at { get; set; }
    }
}
