/*
 * Collects first name, last name, gender and an optional referral code, then submits them through
 * BusinessLogic.SaveUserData using the uuid and api_token the caller provided. On success, the
 * returned API user is copied into a database User marked as logged in. The main window generator
 * is then created for that user, this window closes and the access control view is shown. After
 * that, the local database row is updated, and any failure there is only logged. On failure, the
 * response message is shown and the window stays open.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Logic;
using CaldaTec.Model.ModelClass;
using User = CaldaTec.Model.ModelClass.ApiUser;
using CaldaTec.Public;

namespace CaldaTec.View.Profile
{
    /// <summary>
    /// Interaction logic for UserDatafullnessWindow.xaml
    /// </summary>
    public partial class UserDatafullnessWindow
    {
        /// <summary>
        /// Filled through the ref argument of SaveUserData and read only after that call returns
        /// true.
        /// </summary>
        User _user;
        /// <summary>
        /// Must be set by the caller before Register is clicked; both are passed unchanged to
        /// SaveUserData.
        /// </summary>
        public string uuid, api_token;
        private string _responseMessage;
    

        

        public UserDatafullnessWindow()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Loaded += UserDatafullnessWindow_Loaded;

        }

        private void UserDatafullnessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            FirstNameTextBox.Focus();
        }

        private void RegisterBtn_Click(object sender, RoutedEventArgs e)
        {
            // The checks short-circuit, so if the first name fails, the last name is not
            // validated.
            if (!Validator.GetInstance().ValidateTextBox(FirstNameTextBox) ||
                !Validator.GetInstance().ValidateTextBox(LastNameTextBox)) return;

            // IsChecked is a nullable bool, so an unchecked or indeterminate male button gives 0.
            // The same value goes to the server and to the database row.
            var gender = MaleRadioButton.IsChecked == true ? 1 : 0;

            Application.Current.Dispatcher.Invoke(() =>
            {
                Mouse.OverrideCursor = Cursors.Wait;
            });



            if (BusinessLogic.GetInstance().SaveUserData(FirstNameTextBox.Text, LastNameTextBox.Text, RefferalCodeTextBox.Text, gender.ToString(), api_token, uuid, ref _responseMessage, ref _user))
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Mouse.OverrideCursor = null;
                });
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("InsertProfileSuccess"), " ", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
            }

            else
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Mouse.OverrideCursor = null;
                });
                MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("FailOperation"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
                return;
            }


            // Gender comes from the local radio choice rather than from the returned _user, and
            // the remaining fields are copied from the server's reply.
            var user = new Model.DbModels.User
            {             
                ApiToken = _user.Api_token,
                FirstName = _user.FirstName,
                LastName = _user.LastName,
                Gender = gender.ToString(),
                Image = null,
                Mobile = _user.Mobile,
                ReagentCode = _user.ReagentCode,
                Status = _user.Status,
                Uuid = _user.Uuid,
                Wallet = _user.Wallet,
                IsLoggedIn = true
            };
 

            // The generator is obtained with the new user before this window closes, and it then
            // shows the access control view for that user.
            var generator = WindowGenerator.GetGenerator(user);
            // if done, close this window and show the access control
            Close();
            generator.Show(new ViewControls.AccessWinControl(user));

            try
            {
                // This runs after the next view is already showing, so a database failure is
                // written to the log without any message to the user.
                using (var db = new UnitOfWork<Dal.DatabaseContext.QuaviriaDbContext>())
                {
                    db.UserRepository.Update(user);
                    db.Save();
                }
            }

            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
            }



        }

        private void NumericTextBox(object sender, TextCompositionEventArgs e)
        {
            // Blocks any typed text that contains a non-digit, so "5" gets through and "a" sets
            // Handled and is dropped.
            var regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
