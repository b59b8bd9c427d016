/*
 * Shows one course's details in a WPF control and lets the user pay for it or open the questions
 * window. When the control loads, it fetches the course through BusinessLogic.GetSingleCourse,
 * which fills several fields by reference, then fills the labels, image, description and image
 * slider from that data and the public fields. After the payment dialog closes, the course is
 * fetched again, and the paid state decides whether the pay button stays visible.
 */
using System;
using System.Collections.Generic;
using CaldaTec.Logic;
using CaldaTec.Model.ModelClass;
using System.Windows;
using System.Windows.Controls;
using CaldaTec.Dilaogs;
using CaldaTec.Model.DbModels;
using CaldaTec.Public;
using CaldaTec.View;
namespace CaldaTec.Control
{

    public partial class CourseShowMoreControl
    {
        /// <summary>
        /// uuid and apiToken are only passed on to the questions window; the course fetches use the
        /// stored user's own Uuid and ApiToken.
        /// </summary>
        public string uuid;
        public string apiToken;

        /// <summary>
        /// The Loaded handler reads these fields, so the caller must set them before the control
        /// loads.
        /// </summary>
        public string unitCount;
        public string participant;
        public string courseName;
        public string coursePrice;
        public string courseId;
        public string summary;
        public string priceValue;

        public string balanceWallet;

        public string imageUrl;
        public bool isPayed;


        private string _responseMessage;
        private ClassInformation _classInformation;

        private List<CourseFile> courseFiles;
        private List<CourseClass> classList;

        public Course Course;
        /// <summary>
        /// Read once when the control is built, then shared by the fetches, the payment dialog and
        /// the slider.
        /// </summary>
        readonly User user = ResourceReader.GetInstance().GetUser(false);

        public CourseShowMoreControl()
        {
            InitializeComponent();
            Loaded += CourseShowMoreControl_Loaded;
            Unloaded += CourseShowMoreControl_Unloaded;
        }

        public UserControl PreviewsUserControl { get; set; }
        private void CourseShowMoreControl_Unloaded(object sender, RoutedEventArgs e)
        {
        
        }

        private void CourseShowMoreControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If the fetch fails, the returned message is shown and loading stops, so the labels,
            // image and slider stay unset.
            if (!BusinessLogic.GetInstance().GetSingleCourse(user.Uuid, user.ApiToken, courseId, ref _classInformation, ref _responseMessage, ref courseFiles , ref classList))
            {
                MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("FailOperation"),
                    MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
                return;
            }
            // The count arrives as a string; only the exact value "0" hides the count, its header
            // and the group icon.
            if (_classInformation.UserAccessCount != "0")
            {
                StudentCountLbl.Content = _classInformation.UserAccessCount + " نفر";
            }
            else {
                StudentCountLbl.Visibility = Visibility.Hidden;
                StudentCountHeaderLbl.Visibility = Visibility.Hidden;
                GroupImg.Visibility = Visibility.Hidden;
            }
            UnitCountLbl.Content = unitCount + " فصل";
            CourseNameLbl.Text = courseName ?? "";
            CourseCostLbl.Content = coursePrice;
            // For example, base "B" and imageUrl "x.png" give "B/x.png".
            Uri uri = new Uri(ResourceReader.GetInstance().GetBaseUrl() + "/" + imageUrl);
            CourseImage.Source = new System.Windows.Media.Imaging.BitmapImage(uri);
            CourseInBriefRichTextBox.Document.Blocks.Clear();

            CourseInBriefRichTextBox.Document= FileManager.GetInstance().ConvertHtmlToXml(_classInformation.Description);

            IsPayed(isPayed);
            ImageSlider.User = user;
            ImageSlider.PreviewsUserControl = PreviewsUserControl;
            ImageSlider.Sliders = _classInformation.Slider;
            // Begin runs only after User, PreviewsUserControl and Sliders are assigned.
            ImageSlider.Begin();
        }

        private void PayBtn_Click(object sender, RoutedEventArgs e)
        {
          var dialog = new PaymentDialog(user, priceValue, courseId);
          // The main container is dimmed while the modal dialog blocks, then restored once it
          // closes.
          WindowGenerator.GetGenerator().Container.Opacity = 0.2;
          dialog.ShowDialog();
          WindowGenerator.GetGenerator().Container.Opacity = 1;

            // The course is fetched again after the dialog; a Price of "-2" in the refreshed data
            // switches the view to paid and replaces the price with the paid message.
            BusinessLogic.GetInstance().GetSingleCourse(user.Uuid, user.ApiToken, courseId, ref _classInformation, ref _responseMessage, ref courseFiles , ref classList);
            if (_classInformation?.Price == "-2")
            {
                CourseCostLbl.Content = MessageReturn.GetInstance().ReturnMessageById("Payed");
                IsPayed(true);
            }
        }

        private void UserQuestionBtn_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The wait cursor covers only building the window and is cleared before the modal
                // ShowDialog.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            });
            var usersQuestionsWindow = new UsersQuestionsWindow {uuid = this.uuid , apiToken = this.apiToken};
            Application.Current.Dispatcher.Invoke(() =>
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            });
            usersQuestionsWindow.ShowDialog();
        }
        /// <summary>
        /// true only hides the pay button and leaves the price label as it is; false shows the
        /// button and resets the label to coursePrice.
        /// </summary>
        private void IsPayed(bool flag)
        {
            if (flag)
            {
                PayBtn.Visibility = Visibility.Hidden;
            }
            else
            {
                PayBtn.Visibility = Visibility.Visible;
                CourseCostLbl.Content = coursePrice;
            }
        }

    }
}
