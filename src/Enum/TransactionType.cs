/*
 * Kinds of transaction: wallet top-up (0) or purchase (1).
 */
namespace CaldaTec.Enum
{
    public enum TransactionType
    {
        IncreaseWalletBalance,
        Purchase
    }
}
