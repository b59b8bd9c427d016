/*
 * Shows one course's detail page. The caller fills the public fields before the page loads, and
 * the Loaded handler passes them to a CourseShowMoreControl header, then lists the course's
 * classes as numbered ClassMiniControl items. When ClassInformation is null, the classes are
 * fetched from BusinessLogic into ClassList; otherwise ClassList is used as the caller set it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldaTec.Control;
using CaldaTec.Logic;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using CaldaTec.View;


namespace CaldaTec.ViewControls
{
    /// <summary>
    /// Interaction logic for CourseShowInfoWinControl.xaml
    /// </summary>
    public partial class CourseShowInfoWinControl : UserControl
    {
        private readonly UserControl _baseControl;
        private readonly User _user;

        /// <summary>
        /// These public fields are read only in the Loaded handler, so they must be set before the
        /// control is shown.
        /// </summary>
        public Course CourseParent;
        public CourseClass CourseClass;
        public ClassInformation ClassInformation;
        public List<CourseClass> ClassList;


        public string Uuid;
        public string ApiToken;
        public string UnitCount;
        public string Participant;
        public string CourseName;
        public string CoursePrice;
        public string CourseId;
        public string Summary;
        public string BalanceWallet;
        public string PriceValue;
        public string ImageUrl;

        public bool IsPayed;

        /// <summary>
        /// Filled by GetCourseClassesAll with the text shown in the warning box when the fetch
        /// fails.
        /// </summary>
        private string _responseMessage;


        public CourseShowInfoWinControl(UserControl baseControl, User user)
        {
            _baseControl = baseControl;
            _user = user;

            InitializeComponent();

            Loaded += CourseShowInfoWindow_Loaded;
        }

        public Course Course { get; set; }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            WindowGenerator.GetGenerator().Show(_baseControl);
        }

        private void CourseShowInfoWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var showMoreControl = new CourseShowMoreControl()
            {
                PreviewsUserControl = _baseControl,
                Course = Course,
                unitCount = UnitCount,
                participant = Participant,
                courseName = CourseName,
                coursePrice = CoursePrice,
                isPayed = IsPayed,
                courseId = CourseId,
                summary = FileManager.GetInstance().HtmlTextToNormalText(Summary),
                uuid = Uuid,
                apiToken = ApiToken,
                priceValue = PriceValue,
                balanceWallet = BalanceWallet,
                imageUrl = ImageUrl
            };


            // Payment is disabled when there is no price text or when it equals the fixed "paid"
            // label.
            if (string.IsNullOrEmpty(CoursePrice) || CoursePrice.Equals("پرداخت شده"))
            {
                showMoreControl.PayBtn.IsEnabled = false;
            }

            CourseMorePanel.Children.Clear();
            CourseMorePanel.Children.Add(showMoreControl);

            // A failed fetch still falls through to LoadClassesToFrom, which shows whatever
            // ClassList holds and nothing if it is null.
            if(ClassInformation == null)
                if (!BusinessLogic.GetInstance().GetCourseClassesAll(Uuid, ApiToken, CourseId, ref _responseMessage, ref ClassList))
                {
                    // The wait cursor is cleared before the modal warning opens, and the warning
                    // text is laid out right to left.
                    Application.Current.Dispatcher.Invoke((Action)delegate
                    {
                        Mouse.OverrideCursor = null;
                    });
                    MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
                }


            LoadClassesToFrom(ClassList);


            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                Mouse.OverrideCursor = null;
            });

        }

        private void LoadClassesToFrom(List<CourseClass> classList)
        {
            // Numbering is 1-based: three classes become ClassNumber "1", "2" and "3", named cmc1
            // to cmc3.
            int count = 1;
            classListPanel.Children.Clear();

            if (classList != null)
            {
                foreach (var item in classList)
                {
                    // Each item gets this page as its base control, plus the page's credentials,
                    // price, wallet and image values and the shared Course.
                    var panel = new ClassMiniControl(this, _user)
                    {
                        Name = $"cmc{count}",
                        ClassNumber = count.ToString(),
                        CourseClass = item,
                        Uuid = this.Uuid,
                        ApiToken = this.ApiToken,
                        BalanceWallet = this.BalanceWallet,
                        PriceValue = this.PriceValue,
                        ImageUrl = this.ImageUrl,
                        Course = Course
                    };

                    classListPanel.Children.Add(panel);
                    count++;
                }
            }
        }
    }
}
