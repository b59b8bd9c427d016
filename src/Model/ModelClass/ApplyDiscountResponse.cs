/*
 * Holds a discount reply: the old and new prices, the sum and total, and a message. Status is the
 * only non-string member.
 */
namespace CaldaTec.Model.ModelClass
{
    public class ApplyDiscountResponse
    {
        public string Type { get; set; }
        public string Message { get; set; }
        public string PriceOld { get; set; }
        public string PriceNew { get; set; }
        public bool Status { get; set; }
        public string SumDiscount { get; set; }
        public string Total { get; set; }
    }
}
