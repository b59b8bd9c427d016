/*
 * Shows the downloaded items under a course or a class, read from the local database through a
 * UnitOfWork created per page. The constructor used fixes the mode: the course-only one lists the
 * course's classes, and the one taking a class and subclass lists the subclasses of that class. On
 * load a header is built from the most specific of course, class or subclass given, then the item
 * list is filled for the mode.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CaldaTec.Control;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Model.DbModels;
using CaldaTec.Struct;
using CaldaTec.View;


namespace CaldaTec.ViewControls
{
    /// <summary>
    /// Interaction logic for DownloadedCourseShowItemWinControl.xaml
    /// </summary>
    public partial class DownloadedCourseShowItemWinControl : UserControl
    {
        private readonly UserControl _baseControl;
        private readonly UnitOfWork<QuaviriaDbContext> _db;
        private readonly Course _course;
        private readonly Class _class;
        private readonly SubClass _subClass;
        /// <summary>
        /// Set once by the constructor; LoadClassToPanel uses it to choose between the class and
        /// subclass repositories.
        /// </summary>
        private readonly LoadItem _loadItem;


        public DownloadedCourseShowItemWinControl(UserControl baseControl, Course course)
        {
            _course = course;
            _baseControl = baseControl;
            _db = new UnitOfWork<QuaviriaDbContext>();
            _loadItem = LoadItem.FromClassRepo;

            InitializeComponent();
        }


        public DownloadedCourseShowItemWinControl(UserControl baseControl, Course course, Class @class, SubClass subClass)
        {
            _course = course;
            _class = @class;
            _subClass = subClass;
            _baseControl = baseControl;
            _db = new UnitOfWork<QuaviriaDbContext>();
            _loadItem = LoadItem.FromSubClassRepo;

            InitializeComponent();
        }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            WindowGenerator.GetGenerator().Show(_baseControl);
        }

        private void DownloadedCourseShowItemWinControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The header takes the deepest level given: the subclass's title and description if
            // set, else the class's, else the course's.
            if (_course != null && _class == null)
            {
                var header = new DownloadCourseHeaderControl(_course.Title, _course.Description);
                CourseMorePanel.Children.Clear();
                CourseMorePanel.Children.Add(header);

            }
            else if (_class != null && _subClass == null)
            {
                var header = new DownloadCourseHeaderControl(_class.Title, _class.Description);
                CourseMorePanel.Children.Clear();
                CourseMorePanel.Children.Add(header);
            }
            else if (_subClass != null)
            {
                var header = new DownloadCourseHeaderControl(_subClass.Title, _subClass.Description);
                CourseMorePanel.Children.Clear();
                CourseMorePanel.Children.Add(header);
            }

            LoadClassToPanel(_loadItem);
        }

        private void LoadClassToPanel(LoadItem loadItem)
        {
            if (loadItem == LoadItem.FromClassRepo)
            {
                // Filters on both the course Uuid and the course's UserUuid, so only the classes
                // stored for that course's user appear.
                var classCurrentList = _db.ClassRepository.GetAll().Where(x => x.CourseUuid == _course.Uuid && x.UserUuid == _course.UserUuid).ToList();
                CourseItemStackPanel.Children.Clear();

                foreach (var item in classCurrentList)
                {
                    // Each row gets this page as its base control, so going back from a row
                    // returns here.
                    var panel = new CourseItemDetailControl(this, _course, item);
                    CourseItemStackPanel.Children.Add(panel);
                }
            }
            else
            {
                // The same filtering one level down: subclasses whose ClassUuid and UserUuid match
                // the class.
                var subClassCurrentList = _db.SubClassRepository.GetAll().Where(x => x.ClassUuid == _class.Uuid && x.UserUuid == _class.UserUuid).ToList();
                CourseItemStackPanel.Children.Clear();

                foreach (var item in subClassCurrentList)
                {
                    var panel = new CourseItemDetailControl(this, _course, _class, item);
                    CourseItemStackPanel.Children.Add(panel);
                }
            }

        }
    }
}
