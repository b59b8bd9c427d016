/*
 * Lets the user charge their wallet. On load it fetches the application's charge limits, the
 * user's balance and the wallet history. On the charge button it checks the typed amount against
 * those limits, requests a charge and opens the returned payment page in OnlinePayWindow. The
 * creator must set uuid and apiToken before the window loads, since every service call uses them;
 * walletBalance is only a display fallback. The charge handler's range check reads
 * _applicationDetails, which the load handler fills, and after a charge request succeeds the load
 * handler runs again to refresh everything.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldaTec.Logic;
using CaldaTec.Model.ModelClass;
using User = CaldaTec.Model.ModelClass.ApiUser;
using CaldaTec.Public;

namespace CaldaTec.View
{
    /// <summary>
    /// Interaction logic for WalletChargeWindow.xaml
    /// </summary>
    public partial class WalletChargeWindow : Window
    {
        public string walletBalance;
        public string apiToken;
        public string uuid;
        /// <summary>
        /// Static, so the history list is shared by every instance of this window; GetWalletData
        /// fills it by reference.
        /// </summary>
        private static List<Wallet_History> _walletHistory;
        private Wallet_Charge_Response _walletChargeResponse;
        private User _userinfo;
        private string _responseMessage;
        private ApplicationDetails _applicationDetails;

        public WalletChargeWindow()
        {
            InitializeComponent();

            WindowStartupLocation = WindowStartupLocation.Manual;
            Loaded += WalletChargeWindow_Loaded;
            Closed += WalletChargeWindow_Closed;

            // Runs in the constructor, so it uses the Width and Height left by InitializeComponent
            // and the container size of the WindowGenerator singleton at that moment.
            PointToCenterContainer();
        }

        private void PointToCenterContainer()
        {
            // Centers the window over the main container. With a container 1200 wide and a window
            // 800 wide, Left is 200. Math.Abs turns a negative offset positive, so a 600-wide
            // container gives 100 rather than -100.
            var deskWidth = WindowGenerator.GetGenerator().Container.ActualWidth;
            var deskHght = WindowGenerator.GetGenerator().Container.ActualHeight;
            Left = Math.Abs((deskWidth - Width) / 2);
            Top = Math.Abs((deskHght - Height) / 2);
        }

        private void WalletChargeWindow_Closed(object sender, EventArgs e)
        {
        }

        private void WalletChargeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                WalletChargeAmountTxtBox.Focus();

                // If application details can't be fetched, the window closes at once, because the
                // range check in WalletChargeBtn_Click needs _applicationDetails. The cursor is
                // reset here because this return skips the normal reset further down.
                if (!ServiceConfig.GetInstance().ApplicationDetails(uuid, apiToken, ResourceReader.GetInstance().GetPushToken(), ref _applicationDetails))
                {
                    MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConnectionError"), MessageReturn.GetInstance().ReturnMessageById("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
                    Close();
                    Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                    return;
                }

                MaxMinAmountLable.Content = MessageReturn.GetInstance().ReturnMessageById("InvalidAmount",
                    _applicationDetails.WalletChargeMinimum, _applicationDetails.WalletChargeMaximum);

                BusinessLogic.GetInstance().GetUserData(uuid, apiToken, ref _responseMessage, ref _userinfo);

                // Falls back to the balance passed in by the caller when GetUserData leaves
                // _userinfo null.
                BalanceLbl.Content = _userinfo != null ? _userinfo.Wallet : walletBalance;


                var result = BusinessLogic.GetInstance().GetWalletData(uuid, apiToken, ref _responseMessage, ref _walletHistory);

                // Cleared before any later message box, so a warning never appears under the wait
                // cursor set by the caller or by WalletChargeBtn_Click.
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                if (result)
                {

                    ////load wallet history
                    if (_walletHistory != null)
                    {
                        // Four fixed columns, bound to the Index, Name_value, Amount and
                        // Created_at properties of each Wallet_History item.
                        var colIndex = new DataGridTextColumn
                        {
                            Width = 50,
                            Header = "ردیف",
                            Binding = new System.Windows.Data.Binding("Index"),
                            FontSize = 20
                        };

                        var colName = new DataGridTextColumn
                        {
                            Width = 220,
                            Header = "نوع تراکنش",
                            Binding = new System.Windows.Data.Binding("Name_value"),
                            FontSize = 20
                        };

                        var colAmount = new DataGridTextColumn
                        {
                            Width = 220,
                            Header = "مبلغ (تومان)",
                            Binding = new System.Windows.Data.Binding("Amount"),
                            FontSize = 20
                        };

                        var colCreateDate = new DataGridTextColumn
                        {
                            Width = 220,
                            Header = "تاریخ",
                            Binding = new System.Windows.Data.Binding("Created_at"),
                            FontSize = 20
                        };


                        // Auto-generation is off so that only these four columns show. Columns is
                        // cleared first because this handler runs again after each charge and
                        // would otherwise add the columns twice.
                        WalletChargeHistoryDataGrid.AutoGenerateColumns = false;
                        WalletChargeHistoryDataGrid.ItemsSource = _walletHistory;
                        WalletChargeHistoryDataGrid.Columns.Clear();
                        WalletChargeHistoryDataGrid.Columns.Add(colIndex);
                        WalletChargeHistoryDataGrid.Columns.Add(colName);
                        WalletChargeHistoryDataGrid.Columns.Add(colAmount);
                        WalletChargeHistoryDataGrid.Columns.Add(colCreateDate);
                    }
                }
                else
                {
                    MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
                }
            }
            catch (Exception exception)
            {
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
                Logger.GetInstance().WriteExceptionLog(exception);
            }

        }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void WalletChargeBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                // Only digits can be typed, so the parse sees digits. A number beyond int range
                // throws OverflowException, which the catch below logs and reports.
                if (!Validator.GetInstance().ValidateTextBox(WalletChargeAmountTxtBox)) return;
                // The limits arrive as strings and are parsed on every click. For example, with
                // minimum 1000 and maximum 500000, an entry of 200 or 600000 shows the range
                // message and stops, while 1000 and 500000 themselves pass.
                if (int.Parse(WalletChargeAmountTxtBox.Text) < int.Parse(_applicationDetails.WalletChargeMinimum) || int.Parse(WalletChargeAmountTxtBox.Text) > int.Parse(_applicationDetails.WalletChargeMaximum))
                {

                    MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("InvalidAmount",
                        _applicationDetails.WalletChargeMinimum,
                        _applicationDetails.WalletChargeMaximum), " ",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning,
                        MessageBoxResult.OK,
                        MessageBoxOptions.RtlReading);

                    return;
                }

                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
                // WalletCharge returns false with _responseMessage filled for the warning below.
                // True means the request went through, not that a payment link came back.
                var result = BusinessLogic.GetInstance().WalletCharge(uuid, apiToken, WalletChargeAmountTxtBox.Text, ref _responseMessage, ref _walletChargeResponse);

                if (result)
                {
                    // The payment page opens only when Status parses as true. bool.Parse throws on
                    // any text other than true or false, and that exception lands in the catch.
                    if (_walletChargeResponse != null && bool.Parse(_walletChargeResponse.Status))
                    {
                        var onlinePayWindow = new OnlinePayWindow() { paymentUrl = _walletChargeResponse.Url };
                        Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                        onlinePayWindow.ShowDialog();
                    }

                    // Clearing the box and calling the load handler directly, with null arguments
                    // it never reads, refreshes limits, balance and history. This happens after
                    // the payment dialog closes, and also when Status is false.
                    WalletChargeAmountTxtBox.Text = null;
                    WalletChargeWindow_Loaded(null, null);
                    return;
                }
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
            }
            catch (Exception exception)
            {
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                Logger.GetInstance().WriteExceptionLog(exception);
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("FailOperation"));
            }

        }

        /// <summary>
        /// Input filter for the amount box. Any run of non-digit characters in the typed text
        /// matches the regex, and marking the event handled drops it, so typing 5 goes through
        /// while a letter or a minus sign doesn't.
        /// </summary>
        private void NumbericTextBox(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
