/*
 * Shows one class or subclass of a downloaded course and routes its show-more button to the next
 * window. Both the title and the target window depend on whether the class has subclasses and
 * whether a subclass was supplied. That gives three cases: a chosen subclass, a class without
 * subclasses, and a class with subclasses but none chosen.
 */
using System.Windows;
using System.Windows.Controls;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Model.DbModels;
using CaldaTec.View;
using CaldaTec.ViewControls;

namespace CaldaTec.Control
{
    /// <summary>
    /// Логическое взаимодействие для CourseItemDetailControl.xaml
    /// </summary>
    public partial class CourseItemDetailControl : UserControl
    {   
        private readonly UserControl _baseControl;
        private readonly  Course _course;
        private readonly  Class _class;
        private readonly  SubClass _subClass;
        private readonly UnitOfWork<QuaviriaDbContext> _db;

        /// <summary>
        /// Class-level entry; _subClass stays null.
        /// </summary>
        public CourseItemDetailControl(UserControl baseControl, Course course , Class @class)
         {
            _db = new UnitOfWork<QuaviriaDbContext>();
            _baseControl = baseControl;
            _course = course;
            _class = @class;
            InitializeComponent();
          }

        /// <summary>
        /// Entry for one specific subclass of the class.
        /// </summary>
        public CourseItemDetailControl(UserControl baseControl, Course course, Class @class, SubClass subClass)
        {
                _db = new UnitOfWork<QuaviriaDbContext>();
                _baseControl = baseControl;
                _course = course;
                _subClass = subClass;
                _class = @class;
                InitializeComponent();
        }


        #region events

        private void CourseItemDetailControl_OnLoaded(object sender, RoutedEventArgs e)
        {

            // Shows the subclass title only when the class has subclasses and one was given; both
            // other cases show the class title.
            if (_class.HasSubClass && _subClass != null)
            {
                CourseItemTitleLbl.Content = _subClass.Title;
            }
            else if(_class.HasSubClass == false)
            {
                CourseItemTitleLbl.Content = _class.Title;
            }
            else if(_class.HasSubClass && _subClass == null)
            {
                CourseItemTitleLbl.Content = _class.Title;
            }
        }

        private void ShowMoreBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // Class has subclasses but none was chosen: the course item window is opened again
            // with this class and a null subclass.
            if (_class.HasSubClass && _subClass == null)
            {
                DownloadedCourseShowItemWinControl windowControl =
                    new DownloadedCourseShowItemWinControl(_baseControl, _course, _class, _subClass);
                   WindowGenerator.GetGenerator().Show(windowControl);
            }
            else if (_class.HasSubClass == false)
            {
                // No subclasses: the class's downloaded files are shown directly.
                ShowDownloadedFileWinControl windowControl = new ShowDownloadedFileWinControl(_baseControl, _class);
                WindowGenerator.GetGenerator().Show(windowControl);
            }
            else if (_class.HasSubClass && _subClass != null)
            {
                // Chosen subclass: files are shown for the class and subclass pair.
                ShowDownloadedFileWinControl windowControl = new ShowDownloadedFileWinControl(_baseControl, _class, _subClass);
                WindowGenerator.GetGenerator().Show(windowControl);
            }
        }

        #endregion
    
    }
}
