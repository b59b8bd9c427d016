/*
 * Shows one class of a course as a compact tile and opens that class's detail window when the tile
 * is double-clicked. The creator sets the public fields, above all CourseClass, before the control
 * loads. On Loaded, the tile fills its title, number, file count and image, and scrolls the title
 * when it is too wide to fit. On double-click, BusinessLogic.GetSingleCourse fills ClassInfo,
 * courseFiles and CourseClasses by ref. Depending on whether a class list came back, the tile then
 * opens either a chapter window with files or a course window listing the sub-classes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using CaldaTec.Logic;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using CaldaTec.View;
using CaldaTec.ViewControls;

namespace CaldaTec.Control
{
    /// <summary>
    /// Interaction logic for ClassMiniControl.xaml
    /// </summary>
    public partial class ClassMiniControl
    {
        /// <summary>
        /// Kept only to pass on to the windows opened on double-click, together with _user.
        /// </summary>
        private readonly UserControl _baseControl;
        private readonly User _user;

        public string ClassNumber;
        public string Uuid;
        public string ApiToken;
        /// <summary>
        /// Receives the failure text from GetSingleCourse and is shown in the warning box when the
        /// call returns false.
        /// </summary>
        private string _responseMessage;
        public ClassInformation ClassInfo;
        private List<CourseFile> courseFiles;
        public CourseClass CourseClass;
        /// <summary>
        /// Filled by GetSingleCourse; whether it is null picks which window opens.
        /// </summary>
        public List<CourseClass> CourseClasses;
        public string BalanceWallet;
        public string PriceValue;
        public string ImageUrl;
        public Course Course;

        public ClassMiniControl()
        {
        }

        /// <summary>
        /// CourseClass must be set before the control loads, because the Loaded handler reads its
        /// Title, Count_children and Image.
        /// </summary>
        public ClassMiniControl(UserControl baseControl, User user)
        {
            _baseControl = baseControl;
            _user = user;
            InitializeComponent();
            Loaded += ClassMiniControl_Loaded;
        }

        /// <summary>
        /// Measures the text in UnitNameLbl's own font at 1 pixel per DIP, so the width can be
        /// compared with the container in device-independent units.
        /// </summary>
        private Size MeasureString(string candidate)
        {
            var formattedText = new FormattedText(
                candidate,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(UnitNameLbl.FontFamily, UnitNameLbl.FontStyle, UnitNameLbl.FontWeight, UnitNameLbl.FontStretch),
                UnitNameLbl.FontSize,
                Brushes.Black,
                new NumberSubstitution(),
                1);

            return new Size(formattedText.Width, formattedText.Height);
        }


        private void ClassMiniControl_Loaded(object sender, RoutedEventArgs e)
        {

            UnitNameLbl.Content = CourseClass.Title;
            var size = MeasureString(UnitNameLbl.Content.ToString());
            // Moves Canvas.Right from -100 to 40 and repeats forever; the duration is one
            // hundredth of the summed widths, e.g. label 300 plus canvas 200 gives 5 seconds.
            var da = new DoubleAnimation
            {
                From = -100,
                To = 40,
                RepeatBehavior = RepeatBehavior.Forever,
                Duration = TimeSpan.FromSeconds((UnitNameLbl.ActualWidth + CanvasContainer.ActualWidth) * 0.01)
            };

            // Only titles wider than BorderContainer scroll; shorter ones stay still.
            if (size.Width > BorderContainer.ActualWidth)
                UnitNameLbl.BeginAnimation(Canvas.RightProperty, da);

            ClassNumberLbl.Content = ClassNumber;
            FileCountLbl.Content = $"{CourseClass.Count_children} فایل";
            // The image address is the base URL, a slash, then the class's relative Image path.
            var uri = new Uri(ResourceReader.GetInstance().GetBaseUrl() + @"/" + CourseClass.Image);
            CourseImage.Source = new BitmapImage(uri);
        }

        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Dispatcher?.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });

            // On success the ref arguments have been overwritten with the class details, its files
            // and any sub-classes.
            if (BusinessLogic.GetInstance().GetSingleCourse(Uuid, ApiToken, CourseClass.Uuid, ref ClassInfo,
                ref _responseMessage, ref courseFiles, ref CourseClasses))
            {
                if (CourseClasses == null)
                {
                    WindowGenerator.GetGenerator().Show(new ShowCourseChapterWinControl(_baseControl, _user)
                    {
                        Course = Course,
                        CourseClass = CourseClass,
                        ClassInfo = ClassInfo,
                        ImageUrl = ClassInfo.Image,
                        PriceValue = PriceValue,
                        CourseFiles = courseFiles
                    });
                }
                else
                {
                    // Copies the class description onto CourseClass before that object is handed
                    // to the new window.
                    CourseClass.ParentDescription = ClassInfo.Description;
                    WindowGenerator.GetGenerator().Show(new CourseShowInfoWinControl(_baseControl, _user)
                    {
                        Course = Course,
                        CourseClass = CourseClass,
                        ClassList = CourseClasses,
                        ClassInformation = ClassInfo,
                        UnitCount = CourseClasses.Count.ToString(),
                        CourseId = CourseClass.Uuid,
                        CourseName = ClassInfo.Title,
                        CoursePrice = "",
                        IsPayed = true,
                        Uuid = Uuid,
                        ApiToken = ApiToken,
                        Summary = ClassInfo.Description,
                        BalanceWallet = BalanceWallet,
                        PriceValue = PriceValue,
                        ImageUrl = ClassInfo.Image
                    });
                }
            }
            else
            {
                // The wait cursor is cleared before the modal warning so it does not stay over the
                // dialog.
                Application.Current.Dispatcher?.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(_responseMessage,
                    MessageReturn.GetInstance().ReturnMessageById("FailOperation"), MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    MessageBoxResult.OK, MessageBoxOptions.RtlReading);
            }
        }
    }
}
