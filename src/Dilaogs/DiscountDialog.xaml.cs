/*
 * Collects an optional discount code and then pays for one product, either online or from the
 * user's wallet. The caller sets Price, User, PaymentWay and ProductId before showing the dialog.
 * UseDiscountButton records the accepted code and the discounted price, and the payment methods
 * read both. A successful wallet payment lowers User.Wallet locally and publishes
 * UserWalletChangedEvent. A short balance falls back to online payment. Every payment path ends by
 * closing the dialog.
 */
using System.Windows.Input;
using MediatR;
using System;
using System.Windows;
using System.Windows.Media;
using CaldaTec.Enum;
using CaldaTec.Events;
using CaldaTec.Logic;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using CaldaTec.View;

namespace CaldaTec.Dilaogs
{
    /// <summary>
    /// Interaction logic for DiscountDialog.xaml
    /// </summary>
    public partial class DiscountDialog : Window
    {
        private string _responseMessage;
        private ApplyDiscountResponse _applyDiscountResponse;
        private OnlinePayResponse _onlinePayResponse;
        private Wallet_Pay_response _paymentResponse;
        /// <summary>
        /// Null unless the most recent ApplyDiscount call succeeded; both payment calls pass it as
        /// it stands.
        /// </summary>
        private string _disCountCode;
        /// <summary>
        /// Null until the discount button is first pressed, so readers fall back to Price with ??.
        /// </summary>
        private string priceAfterDiscount;

        /// <summary>
        /// Resolved from App.ServiceProvider in the constructor and used only to publish the wallet
        /// change.
        /// </summary>
        protected IMediator Mediator { get; }

        public DiscountDialog()
        {
            InitializeComponent();
            Loaded += DiscountDialog_Loaded;
            Mediator = (IMediator)App.ServiceProvider.GetService(typeof(IMediator));
        }

        private void DiscountDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Price is read on Loaded, so it must be set before the dialog is shown, as
            // PaymentDialog does with an object initializer.
            PriceLabel.Text=Price+ " تومان";
        }
        public PaymentWay PaymentWay { get; set; }
        public User User { get; set; }
        public string ProductId { get; set; }
        public string Price { get; set; }

        private void UseDiscountButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Reset to the list price and no code before each attempt, so a rejected code leaves
            // both payments on the full price.
            priceAfterDiscount = Price;
            _disCountCode = null;
            // ApplyDiscount reports success as a bool. On success this method reads only
            // _applyDiscountResponse, and on failure only _responseMessage.
            var status =
                BusinessLogic.GetInstance().ApplyDiscount(User.Uuid, User.ApiToken, ProductId,
                    DiscountTextBox.Text, ref _responseMessage, ref _applyDiscountResponse);
            if (status)
            {
                ApplyDiscountMessage.Text = _applyDiscountResponse.Message;
                ApplyDiscountMessage.Visibility = Visibility.Visible;
                PriceLabelNew.Text = " " + _applyDiscountResponse.PriceNew + " تومان";
                PriceLabelNew.Visibility = Visibility.Visible;

                // The old price is dimmed and struck through with the Decoration resource.
                // FontSize drops by 4 on each successful apply, so repeated successes keep
                // shrinking it.
                PriceLabel.Foreground = new SolidColorBrush(Colors.Black);
                PriceLabel.FontSize = PriceLabel.FontSize - 4;
                PriceLabel.TextDecorations = Resources["Decoration"] as TextDecorationCollection;
                PriceLabel.Opacity = 0.6;
                _disCountCode = DiscountTextBox.Text;
                priceAfterDiscount = _applyDiscountResponse.PriceNew;
            }
            else
            {
                MessageBox.Show(_responseMessage,"خطا",MessageBoxButton.OK,MessageBoxImage.Warning);
            }
        }

        private void PayButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Any PaymentWay other than Online goes to the wallet flow.
            if (PaymentWay == PaymentWay.Online)
            {
                OnlinePay();
            }
            else
            {
                WalletPay();
            }
        }

        private void OnlinePay()
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            }));
            // The list Price is sent here, not priceAfterDiscount, together with the accepted code
            // or null.
            var status = BusinessLogic.GetInstance().OnlinePay(User.Uuid, User.ApiToken, Price, ProductId,
                _disCountCode, ref _responseMessage, ref _onlinePayResponse);
            if (status)
            {
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("DirectToPaymentPage"));

                OnlinePayWindow onlinePayWindow = new OnlinePayWindow
                {
                    paymentUrl = _onlinePayResponse.Url
                };
                // ShowDialog blocks until the payment window closes; the dialog then closes
                // whether or not the request succeeded.
                onlinePayWindow.ShowDialog();
            }
            else
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ErrorInConnectingToPaymentPage"));

            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = null;
            }));
            Close();
        }

        private void WalletPay()
        {
            // Answering No returns before the wait cursor is set and leaves the dialog open.
            if (MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("PayConfirmMessage"),
                MessageReturn.GetInstance().ReturnMessageById("PayConfirm"),
                MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes,
                MessageBoxOptions.RtlReading) == MessageBoxResult.No) return;

            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            }));
            // The balance must cover the price. With wallet "50000" and price "50000", the wallet
            // pays. Non-numeric values, or values beyond Int32, make int.Parse throw.
            if (int.Parse(User.Wallet) >= int.Parse(priceAfterDiscount ?? Price))
            {
                var status = BusinessLogic.GetInstance().WalletPay(User.Uuid, User.ApiToken, ProductId,
                    _disCountCode, ref _responseMessage, ref _paymentResponse);

                if (status)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Mouse.OverrideCursor = null;
                    }));
                    MessageBox.Show(_paymentResponse.Message, " ", MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK,
                        MessageBoxOptions.RtlReading);
                    // The balance is reduced by the same price that passed the check. For example,
                    // wallet 80000 and discounted price 50000 leave "30000". The event then
                    // carries the updated User to its MediatR handlers.
                    User.Wallet = (int.Parse(User.Wallet) - int.Parse(priceAfterDiscount ?? Price)).ToString();
                    var userWalletChangedEvent = new UserWalletChangedEvent { User = User };
                    Mediator.Publish(userWalletChangedEvent);
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Mouse.OverrideCursor = null;
                    }));
                    MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning,
                        MessageBoxResult.OK, MessageBoxOptions.RtlReading);
                }
            }
            else
            {
                // With a short balance the purchase goes to online payment for the list Price plus
                // any code, with no further confirmation.
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("NotEnoughWalletBalanceDirectToPaymentPage"));
                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                }));

                var status = BusinessLogic.GetInstance().OnlinePay(User.Uuid, User.ApiToken, Price, ProductId,
                    _disCountCode, ref _responseMessage, ref _onlinePayResponse);
                if (status)
                {
                    var onlinePayWindow = new OnlinePayWindow()
                    {
                        paymentUrl = _onlinePayResponse.Url
                    };
                    onlinePayWindow.ShowDialog();
                }

                else
                    MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ErrorInConnectingToPaymentPage"));

                System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Mouse.OverrideCursor = null;
                }));
            }


            // Reached on every path except the No answer.
            Close();
        }
    }
}
