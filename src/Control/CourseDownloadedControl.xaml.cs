/*
 * Shows one downloaded course as a row labelled with its title; its more-info button opens a
 * DownloadedCourseShowItemWinControl for that course through WindowGenerator, passing along the
 * base control it was given.
 */
using System.Windows;
using System.Windows.Controls;
using CaldaTec.Model.DbModels;
using CaldaTec.View;
using CaldaTec.ViewControls;

namespace CaldaTec.Control
{
    /// <summary>
    /// Логическое взаимодействие для CourseDownloadedControl.xaml
    /// </summary>
    public partial class CourseDownloadedControl : UserControl
    {
        /// <summary>
        /// Parent control, passed through unchanged to the window the button opens.
        /// </summary>
        private readonly UserControl _baseControl;
        private readonly Course _course;
        public CourseDownloadedControl(UserControl baseControl ,Course course)
        {
            _baseControl = baseControl;
            _course = course;
            InitializeComponent();
            Loaded += CourseDownloadedControl_Loaded;
        }
        private void CourseDownloadedControl_Loaded(object sender, RoutedEventArgs e) {  CourseNameLbl.Content = _course.Title; }

        #region event

        private void MoreInfoBtn_Click(object sender, RoutedEventArgs e)
        {
            DownloadedCourseShowItemWinControl controlToShow = new DownloadedCourseShowItemWinControl(_baseControl, _course);
            WindowGenerator.GetGenerator().Show(controlToShow);
        }

        #endregion

    }
}
