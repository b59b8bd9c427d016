/*
 * Edits the signed-in user's profile; the caller must set the public User field before the window
 * loads. On load, the window centers itself on the main window's container and fills its fields
 * from User and from the profile image held by FileManager. Saving sends the names and gender
 * through BusinessLogic, which can replace User through its ref argument. On success, the result
 * is written to the local database, a newly picked image is saved to disk, and the main window
 * receives the updated user and photo. A picked image stays in two fields between the file dialog
 * and the save.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Logic;
using CaldaTec.Model.DbModels;
using CaldaTec.Public;

namespace CaldaTec.View.Profile
{
    /// <summary>
    /// Interaction logic for EditProfileWindow.xaml
    /// </summary>
    public partial class EditProfileWindow
    {
        /// <summary>
        /// Must be assigned before Loaded fires, because the Loaded handler reads Mobile, names,
        /// Gender and ReagentCode from it.
        /// </summary>
        public User User;
        private string _responseMessage;
        /// <summary>
        /// Stays null until an image is picked in this window; a non-null value makes a successful
        /// save write that file.
        /// </summary>
        private string _profileImagePath;
        /// <summary>
        /// Holds either the image loaded at startup or the one picked here. Null means neither
        /// exists, and the main window's photo is then left alone.
        /// </summary>
        private BitmapImage _profileImg;
        private readonly IUnitOfWork<QuaviriaDbContext> _db;

        public EditProfileWindow(IUnitOfWork<QuaviriaDbContext> db)
        {
            InitializeComponent();
            _db = db;

            Loaded += EditProfileWindow_Loaded;

        }


        private void PointToCenterContainer()
        {
            var containerWidth = WindowGenerator.GetGenerator().Container.ActualWidth;
            var containerHeight = WindowGenerator.GetGenerator().Container.ActualHeight;

            // Math.Abs keeps the offset positive when the window is larger than the container: a
            // container 800 wide and a window 1000 wide give Left 100 instead of -100.
            Left = Math.Abs((containerWidth - Width) / 2);
            Top = Math.Abs((containerHeight - Height) / 2);
        }

        private void EditProfileWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PointToCenterContainer();

            Application.Current.Dispatcher.Invoke(() =>
            {
                 Mouse.OverrideCursor = null;
            });

            // Mobile is stored without its leading zero, so one is added for display. A null or
            // empty Mobile shows an empty box.
            ContactNoTxtBox.Text = string.IsNullOrEmpty(User.Mobile)? "": User.Mobile.Insert(0, "0");
            FnameTxtBox.Text = User.FirstName;
            LnameTxtBox.Text = User.LastName;
            // Gender is a numeric string used directly as the combo box index, so "1" selects the
            // second item. Saving writes SelectedIndex back as a string in the same form. A
            // non-numeric Gender makes int.Parse throw.
            GenderNoTxtBox.SelectedIndex = int.Parse(User.Gender);
            RefferalCodeTextBox.Text = User.ReagentCode;
            _profileImg = FileManager.GetInstance().GetProfileImage();
            if (_profileImg != null) ProfilePhoto.ImageSource = _profileImg;
        }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void EditProfileBtn_Click(object sender, RoutedEventArgs e)
        {

            Application.Current.Dispatcher.Invoke(() =>
            {
                Mouse.OverrideCursor = Cursors.Wait;
            });



            // ReagentCode comes from User rather than RefferalCodeTextBox, so the referral code
            // sent is always the stored one, and Mobile is not sent at all.
            if (BusinessLogic.GetInstance().UpdateUserData(FnameTxtBox.Text, LnameTxtBox.Text, User.ReagentCode, GenderNoTxtBox.SelectedIndex.ToString(), User.ApiToken, User.Uuid, ref _responseMessage, ref User))
            {

                // Built from User after the call, which may have replaced it, with Image set to
                // null and IsLoggedIn set to true before it is written to the local database.
                var user = new User
                {
                    FirstName = User.FirstName,
                    LastName = User.LastName,
                    ApiToken = User.ApiToken,
                    Image = null,
                    Gender = User.Gender,
                    Mobile = User.Mobile,
                    ReagentCode = User.ReagentCode,
                    Status = User.Status,
                    Uuid = User.Uuid,
                    Wallet = User.Wallet,
                    IsLoggedIn = true
                };

                _db.UserRepository.Update(user);



                _db.Save();


                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("UpdateProfileSuccess"), " ", MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, MessageBoxOptions.RtlReading);


                Application.Current.Dispatcher.Invoke(() =>
                {
                    Mouse.OverrideCursor = null;
                });

                // The picked file is saved only after both the server update and the database save
                // have run.
                if (_profileImagePath != null)
                {

                    FileManager.GetInstance().SaveImageFile(_profileImagePath);
                }


                // The main window receives the updated user and the current photo, which is either
                // the picked image or the one loaded at startup; with neither it keeps its own.
                WindowGenerator.GetGenerator().UpdateUser(User);
                if (_profileImg != null) WindowGenerator.GetGenerator().ProfilePhoto.ImageSource = _profileImg;




            }

            else
            {
                // The wait cursor is cleared before the message box opens, so the dialog does not
                // show a busy cursor.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    Mouse.OverrideCursor = null;
                });
                MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("FailOperation"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
            }


        }

        private void LoadProfileImgeBtn_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            // ShowDialog returns a nullable bool; cancelling leaves any earlier pick and its path
            // unchanged.
            if (dialog.ShowDialog() != true) return;

            _profileImagePath = dialog.FileName;
            // The picked image is only previewed here; it is written to disk only after a
            // successful save.
            _profileImg = new BitmapImage(new System.Uri(dialog.FileName));
            ProfilePhoto.ImageSource = _profileImg;

        }
    }
}
