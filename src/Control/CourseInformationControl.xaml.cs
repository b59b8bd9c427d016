/*
 * Shows a course summary card and opens the full course window from its more-info button. The
 * creator fills the public fields before the card loads. The Loaded handler copies the title,
 * chapter count, price and image into the card. The button calls GetSingleCourse for the course's
 * description and title, then opens CourseShowInfoWinControl with both the card's own fields and
 * those details.
 */
using System;
using System.Windows;
using System.Windows.Input;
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
    /// Interaction logic for CourseInformationControl.xaml
    /// </summary>
    public partial class CourseInformationControl
    {
        /// <summary>
        /// Not used by the card itself; handed on to the course window.
        /// </summary>
        private readonly User _user;
        private readonly System.Windows.Controls.UserControl _baseControl;

        /// <summary>
        /// These public fields are read at Loaded and on click, so they must be set beforehand.
        /// </summary>
        public string Uuid;
        public string ApiToken;
        public string CourseTitle;
        public string UnitCount;
        public string CoursePrice;
        public string CourseId;
        public string Summary;
        public string Participant;
        public string BalanceWallet;
        public string PriceValue;
        public string ImageUrl;
        public bool IsPayed;

        public CourseInformationControl()
        {
        }

        public CourseInformationControl(System.Windows.Controls.UserControl baseControl, User user)
        {
            _baseControl = baseControl;
            _user = user;
            InitializeComponent();
            Loaded += CourseInformationControl_Loaded;
        }

        private void CourseInformationControl_Loaded(object sender, RoutedEventArgs e)
        {
            CourseNameLbl.Content = $"{CourseTitle}";
            UnitLbl.Content = $"{UnitCount} فصل";
            CostLbl.Content = CoursePrice;
            // Builds the image address from the base URL, a slash and the relative ImageUrl.
            var uri = new Uri(ResourceReader.GetInstance().GetBaseUrl() + @"/" + ImageUrl);
            CourseImage.ImageSource = new BitmapImage(uri);
        }

        private void MoreInfoBtn_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher?.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });

            // These initial values are overwritten by the ref arguments below.
            var classInfo = new ClassInformation();
            var message = "";
            var courseFiles = new System.Collections.Generic.List<CourseFile>();
            var classList = new System.Collections.Generic.List<CourseClass>();
            // The returned bool is not checked, so the window opens after a failed call as well;
            // Summary and Course then use whatever classInfo holds at that point.
            BusinessLogic.GetInstance().GetSingleCourse(Uuid, ApiToken, CourseId, ref classInfo, ref message,
                ref courseFiles, ref classList);

            // The Course passed on is built from CourseId plus the title and description returned
            // for it.
            WindowGenerator.GetGenerator().Show(new CourseShowInfoWinControl(_baseControl, _user)
            {
                UnitCount = UnitCount,
                Participant = Participant,
                CourseId = CourseId,
                CourseName = CourseTitle,
                CoursePrice = CoursePrice,
                IsPayed = IsPayed,
                Summary = classInfo.Description,
                Uuid = Uuid,
                ApiToken = ApiToken,
                BalanceWallet = BalanceWallet,
                PriceValue = PriceValue,
                ImageUrl = ImageUrl,
                Course = new Course{Uuid = CourseId, Description = classInfo.Description, Title = classInfo.Title}
            });
        }
    }
}
