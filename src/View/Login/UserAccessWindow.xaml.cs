/*
 * Runs the first login step, where the user picks a dial code, enters a mobile number and presses
 * Send to request a code through BusinessLogic. The dial code list comes from a JSON resource with
 * "+98" preselected, and the application name comes from app settings. On success a
 * UserAccessVerifyCodeWindow is created with its own unit of work and given the number, the dial
 * code without its first character, and the send response; it is shown and this window closes. On
 * failure the server message is shown, and Cancel asks for confirmation before ending the process.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Newtonsoft.Json;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Logic;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;

namespace CaldaTec.View.Login
{
    /// <summary>
    /// Interaction logic for UserAccessWindow.xaml
    /// </summary>
    public partial class UserAccessWindow
    {
        /// <summary>
        /// Filled by ref when sending fails and shown in the warning.
        /// </summary>
        private string _responseMessage;
        /// <summary>
        /// Filled by ref on success and passed to the verify window, which reads its expiry time.
        /// </summary>
        private UserSendVerficationResponse _sendCodeResponse;
        public UserAccessWindow()
        {
            InitializeComponent();

            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Loaded += UserAccessWindow_Loaded;
        }

        private void UserAccessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // AppSettings.Get returns null when the key is missing, which leaves the label empty.
            var appName = ConfigurationManager.AppSettings.Get("AppName");
            AppNameLabel.Content = appName;
            MobileNoTxtBox.Focus();
        }

        private void SendCodeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (CountryCodeComboBox.SelectedItem == null)
            {
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("SelectCountryCode"), "", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // A rejected number just returns here, so no request is sent.
            if (!Validator.GetInstance().ValidateMobileNumber(MobileNoTxtBox.Text))
                return;

            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });

            // Dropping the first character turns "+98" into "98", the form sent to the server and
            // kept for the verify step.
            var countryCode = (CountryCodeComboBox.SelectedItem as CountryCode).DialCode.Substring(1);
            var result = BusinessLogic.GetInstance().SendVerificationCode(MobileNoTxtBox.Text, countryCode, ref _responseMessage, ref _sendCodeResponse);
            if (result)
            {
                // The public fields must be set here, before Show, because the verify window reads
                // them in its Loaded handler.
                var verifyCodeWindow = new UserAccessVerifyCodeWindow(new UnitOfWork<Dal.DatabaseContext.QuaviriaDbContext>())
                {
                    _mobileNumber = MobileNoTxtBox.Text,
                    sendCodeResponse = _sendCodeResponse,
                    _countryCode = countryCode
                };
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                // Show, not ShowDialog, lets Close run at once, so this window is gone while the
                // code is entered.
                verifyCodeWindow.Show();
                Close();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
            }
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ExitAppHint"), MessageReturn.GetInstance().ReturnMessageById("Hint"), MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, MessageBoxOptions.RtlReading) == MessageBoxResult.No)
                return;

            Close();

            // Environment.Exit ends the process with code 0 even if other windows remain open.
            Environment.Exit(0);
        }

        private void NumericTextBox(object sender, TextCompositionEventArgs e)
        {
            // Any non-digit text input is swallowed, which keeps the mobile box numeric.
            var regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void CountryCodeComboBox_OnLoaded(object sender, RoutedEventArgs e)
        {
            var codeString = Encoding.UTF8.GetString(Properties.Resources.CountryCodes);
            List<CountryCode> countryCodes = JsonConvert.DeserializeObject<List<CountryCode>>(codeString);
            CountryCodeComboBox.ItemsSource = countryCodes;
            // FirstOrDefault yields null when no entry has "+98", leaving nothing selected so that
            // SendCodeBtn_Click asks for a country.
            CountryCodeComboBox.SelectedItem = countryCodes.FirstOrDefault(x => x.DialCode == "+98");
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
