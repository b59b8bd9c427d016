/*
 * Lists the courses the current user has downloaded, read from the local database on load. Each
 * becomes a CourseDownloadedControl that has this page as its way back, or a single error control
 * appears when there are none. The wait cursor is then cleared, and the return button shows the
 * base control.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CaldaTec.Control;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Model.DbModels;
using CaldaTec.View;


namespace CaldaTec.ViewControls
{
    /// <summary>
    /// Interaction logic for MyDownloadsWinControl.xaml
    /// </summary>
    public partial class MyDownloadsWinControl : UserControl
    {
        private readonly UserControl _baseControl;
        private readonly IUnitOfWork<QuaviriaDbContext> _db;
        private readonly User _user;

        public MyDownloadsWinControl(UserControl baseControl, User user)
        {
            _baseControl = baseControl;
            _user = user;
            InitializeComponent();
            _db = new UnitOfWork<QuaviriaDbContext>();
        }

        private void MyDownloadsWinControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Only courses whose UserUuid equals the logged-in user's Uuid are listed.
            var coursesList = _db.CourseRepository.GetAll().Where(x => x.UserUuid == _user.Uuid).ToList();
            MyDownloadsStack.Children.Clear();

            foreach (var item in coursesList)
            {
                var courseDownloadedControl = new CourseDownloadedControl(this, item);
                MyDownloadsStack.Children.Add(courseDownloadedControl);
            }

            if (MyDownloadsStack.Children.Count == 0)
            {
                var courseInformationErrorControl = new CourseInformationErrorControl();
                MyDownloadsStack.Children.Add(courseInformationErrorControl);
            }

            // Clears the cursor override through the dispatcher once the list is built.
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            });

        }



        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            WindowGenerator.GetGenerator().Show(_baseControl);
        }
    }
}
