/*
 * Main shell window, created once and reused, that shows the user's name, wallet balance and
 * profile photo and hosts screens in Container. The shared static _user must be set through
 * GetGenerator(user) or UpdateUser before the window loads or Show runs, since both read it
 * without a null check. Menu handlers set a wait cursor, test the internet connection where
 * needed, dim Container while a modal dialog is open and restore it afterwards. Closing this
 * window deletes temp files and ends the whole process, so logging out hides the window instead.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MahApps.Metro.Controls;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Model.DbModels;
using CaldaTec.Public;
using CaldaTec.View.Login;
using CaldaTec.View.Profile;
using CaldaTec.Logic;

namespace CaldaTec.View
{
    public partial class WindowGenerator : Window
    {
        private static User _user;
        private static WindowGenerator _windowGenerator = null;

        private WindowGenerator()
        {
            DataContext = this;
            InitializeComponent();
            this.Loaded += MainWindow_Loaded;
            // Applies the Style resource keyed by the Window type; FindResource throws if no such
            // resource is found.
            this.Style = (Style)FindResource(typeof(Window));

            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Closed += MainWindow_Closed;
        }

        public void UpdateUser(User user)
        {
            // Unlike GetGenerator(user), this rejects null and also updates the name and wallet
            // labels at once.
            _user = user ?? throw new ArgumentNullException(nameof(user));
            UserNamelbl.Content = user.FirstName + " " + user.LastName;
            var walletLbl = TreeHelper.FindChild<Label>(WalletMenu, null);
            walletLbl.Content = "(" + user.Wallet + " تومان )";
        }

        /// <summary>
        /// Swaps the hosted screen so Container holds one control at a time, then refreshes the
        /// labels from _user after showing.
        /// </summary>
        public void Show(UserControl control)
        {
            Container.Children.Clear();
            Container.Children.Add(control);
            base.Show();
            var walletLbl = TreeHelper.FindChild<Label>(WalletMenu, null);
            walletLbl.Content = "(" + _user.Wallet + " تومان )";
            UserNamelbl.Content = _user.FirstName + " " + _user.LastName;
        }

        public static WindowGenerator GetGenerator()
        {
            // Creates the window on the first call only; every later call, including the user
            // overload, returns that same instance.
            return _windowGenerator ?? (_windowGenerator = new WindowGenerator());
        }

        public static WindowGenerator GetGenerator(User user)
        {
            // Replaces the stored user even when the window already exists, but the labels change
            // only on the next Show or UpdateUser.
            _user = user;
            return GetGenerator();
        }

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            //delete temp files
            FileManager.GetInstance().DeleteTempFiles();
            // Ends the process with exit code 0 even if other windows are open. This is why
            // ExitAccount_Click hides this window instead of closing it.
            Environment.Exit(0);
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //user personal data
            UserNamelbl.Content = _user.FirstName + " " + _user.LastName;

            var walletLbl = TreeHelper.FindChild<Label>(WalletMenu, null);
            walletLbl.Content = "(" + _user.Wallet + " تومان )";

            // ProfilePhoto keeps its current image when GetProfileImage returns null.
            var imageSource = FileManager.GetInstance().GetProfileImage();
            if (imageSource != null)
            {
                ProfilePhoto.ImageSource = imageSource;
            }
        }

        private void ProfileMenu_Click(object sender, RoutedEventArgs e)
        {
        }

        private async void EditProfile_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
            //internet connection test
            if (!await InternetConnectionManager.IsConnetionOk())
            {
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConnectionError"));
                return;
            }

            // A new unit of work is created for each opening of the dialog and handed to
            // EditProfileWindow along with the current _user.
            var unitOfWork = new UnitOfWork<QuaviriaDbContext>();
            var editProfileWindow = new EditProfileWindow(unitOfWork) { User = _user };
            // Dims the hosted screen to 0.2 opacity while the modal dialog is open. ShowDialog
            // blocks until the dialog closes, and then full opacity returns.
            Container.Opacity = 0.2;
            editProfileWindow.ShowDialog();
            Container.Opacity = 1;
        }

        private void WalletMenu_Click(object sender, RoutedEventArgs e)
        {

        }

        private async void WalletCharge_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor stays set after a good connection test; WalletChargeWindow's load
            // handler clears it.
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
            if (!await InternetConnectionManager.IsConnetionOk())
            {
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConnectionError"));
                return;
            }

            // The charge window gets the balance as a display fallback, plus the token and uuid it
            // needs for every service call.
            var walletChargeWindow = new WalletChargeWindow
            {
                walletBalance = _user.Wallet,
                apiToken = _user.ApiToken,
                uuid = _user.Uuid
            };
            walletChargeWindow.ShowDialog();
        }

        private void ExitApp_Click(object sender, RoutedEventArgs e)
        {
            // Only Yes continues, with No as the default button. Close then raises Closed, which
            // deletes temp files and ends the process.
            if (MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ExitAppHint"),
                    MessageReturn.GetInstance().ReturnMessageById("Hint"), MessageBoxButton.YesNo,
                    MessageBoxImage.Question, MessageBoxResult.No, MessageBoxOptions.RtlReading) ==
                MessageBoxResult.No) return;
            Close();
        }

        private void UserQuestion_Click(object sender, RoutedEventArgs e)
        {
            // There is no connection test here, and UsersQuestionsWindow clears the cursor when it
            // loads.
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
            var usersQuestionsWindow = new UsersQuestionsWindow();
            usersQuestionsWindow.ShowDialog();
        }

        private async void MyMessages_Click(object sender, RoutedEventArgs e)
        {

            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
            if (!await InternetConnectionManager.IsConnetionOk())
            {
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConnectionError"));
                return;
            }

            var messageBoxWindow = new MessageBoxWindow(_user);
            Container.Opacity = 0.2;
            messageBoxWindow.ShowDialog();
            Container.Opacity = 1;

        }

        private void ExitAccount_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ExitAccountHint"),
                    MessageReturn.GetInstance().ReturnMessageById("Hint"), MessageBoxButton.YesNo,
                    MessageBoxImage.Question, MessageBoxResult.No, MessageBoxOptions.RtlReading) ==
                MessageBoxResult.No) return;

            var unitOfWork = new UnitOfWork<QuaviriaDbContext>();

            // Marks the locally stored user with _user's Uuid as logged out and saves the change
            // before disposing the unit of work.
            var user = unitOfWork.UserRepository.GetByUuid(_user.Uuid);
            user.IsLoggedIn = false;
            unitOfWork.UserRepository.Update(user);
            unitOfWork.Save();

            unitOfWork.Dispose();

            // Hide keeps the process alive, whereas Close would run MainWindow_Closed and exit.
            // The singleton stays in place for the next login.
            Hide();
            new UserAccessWindow().Show();
        }

        private async void ContactUs_OnClick(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
            //internet connection test
            if (!await InternetConnectionManager.IsConnetionOk())
            {
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConnectionError"));
                return;
            }

            var quaviriaDetail = new Model.ModelClass.ContactUsDetail();
            // GetAboutUsDetail fills the detail by reference. A false result shows the same
            // connection message as a failed connection test.
            if (ServiceConfig.GetInstance().GetAboutUsDetail(ref quaviriaDetail))
            {
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                Container.Opacity = 0.2;
                new ContactUsWindow(quaviriaDetail).ShowDialog();
                Container.Opacity = 1;
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConnectionError"));
            }
        }

        private void SettingMenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            Container.Opacity = 0.2;
            // Settings opens without a connection test or a wait cursor.
            new SettingWindow(_user).ShowDialog();
            Container.Opacity = 1;
        }
    }
}
