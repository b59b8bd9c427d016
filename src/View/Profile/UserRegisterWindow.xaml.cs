/*
 * Shows a registration form at a manually set position, focuses the first-name box when loaded,
 * previews a profile picture chosen from disk and closes on Return.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Logic;
using CaldaTec.Model.ModelClass;

namespace CaldaTec.View.Profile
{
    /// <summary>
    /// Interaction logic for UserRegisterWindow.xaml
    /// </summary>
    public partial class UserRegisterWindow : Window
    {
        public UserRegisterWindow()
        {
            InitializeComponent();

            // Manual placement uses the Left and Top values given to the window instead of
            // centering it.
            WindowStartupLocation = WindowStartupLocation.Manual;
            Loaded += UserRegisterWindow_Loaded;
        }

        private void UserRegisterWindow_Loaded(object sender, RoutedEventArgs e)
        {
            FnameTxtBox.Focus();
        }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void UserRegisterBtn_Click(object sender, RoutedEventArgs e)
        {
        }


      
        private void LoadProfileImgeBtn_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            // The chosen image is only displayed and its path is not kept; cancelling the dialog
            // leaves the current picture in place.
            if (dialog.ShowDialog() == true)
                ProfilePhoto.ImageSource = new BitmapImage(new System.Uri(dialog.FileName));
        }
    }
}
