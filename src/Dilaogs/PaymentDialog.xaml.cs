/*
 * Lets the user choose wallet or online payment for one product, then hands off to DiscountDialog.
 * The constructor keeps its arguments in read-only properties, and the Loaded handler shows the
 * wallet balance. Each button builds a DiscountDialog with the same price, user and product id but
 * a different PaymentWay.
 */
using System.Windows;
using MediatR;
using CaldaTec.Model.DbModels;

namespace CaldaTec.Dilaogs
{
    /// <summary>
    /// Interaction logic for PaymentDialog.xaml
    /// </summary>
    public partial class PaymentDialog : Window
    {
        public User User { get; }
        public string ProductPrice { get; }
        public string ProductUuid { get; }

        /// <summary>
        /// Nothing in this class assigns Mediator.
        /// </summary>
        protected IMediator Mediator { get; }

        public PaymentDialog(User user, string productPrice, string productUuid)
        {
            User = user;
            ProductPrice = productPrice;
            ProductUuid = productUuid;
            InitializeComponent();
            Loaded += PaymentDialog_Loaded;
        }

        private void PaymentDialog_Loaded(object sender, RoutedEventArgs e)
        {
            WalletValueLabel.Content = "( " + User.Wallet + " تومان)";
        }

        private void WalletBtn_Click(object sender, RoutedEventArgs e)
        {
            var discountDialog = new DiscountDialog
            {
                Price = ProductPrice,
                User = User,
                PaymentWay = Enum.PaymentWay.Wallet,
                ProductId = ProductUuid
            };
           
            // Hide keeps this window out of view while the modal DiscountDialog runs. Close
            // follows when it returns, so the choice is never shown again.
            Hide();
            discountDialog.ShowDialog();
            Close();
        }
        private void OnlinePaymentBtn_OnClick(object sender, RoutedEventArgs e)
        {
            var discountDialog = new DiscountDialog
            {
                Price = ProductPrice,
                User = User,
                PaymentWay = Enum.PaymentWay.Online,
                ProductId = ProductUuid
            };
           
            // Same hand-off as the wallet button, only with online payment selected.
            Hide();
            discountDialog.ShowDialog();
            Close();
        }
    }
}
