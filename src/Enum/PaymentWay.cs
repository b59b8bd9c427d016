/*
 * Payment choices: Wallet is 0, Online is 1 by default numbering.
 */
namespace CaldaTec.Enum
{
    public enum PaymentWay
    {
        Wallet,
        Online
    }
}
