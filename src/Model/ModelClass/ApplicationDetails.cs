/*
 * Holds every setting as a string, including amounts, percentages, limits and watermark values, so
 * any parsing is left to the code that reads them. A setting that is not filled in stays null.
 */
namespace CaldaTec.Model.ModelClass
{
    /// <summary>
    /// The platform's general settings, from the first-page reply.
    /// </summary>
    public class ApplicationDetails
    {
        public string ServerUrl { get; set; }
        public string FileUrl { get; set; }
        public string DiscountPercentOfBuyWithReagentCode { get; set; }
        public string ChargeWalletReagentCode { get; set; }
        public string RaychatLink { get; set; }
        public string CalculateBuyProductPercent { get; set; }
        public string WalletChargeMinimum { get; set; }
        public string WalletChargeMaximum { get; set; }
        public string ActiveCodeDuration { get; set; }
        public string GiftPercentOfBuyWithReagentCode { get; set; }
        public string GiftForRegisterUser { get; set; }
        public string WatermarkSize { get; set; }
        public string WatermarkColor { get; set; }
        public string WatermarkPosition { get; set; }
    }
}
