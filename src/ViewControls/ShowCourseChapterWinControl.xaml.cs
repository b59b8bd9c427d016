/*
 * A WPF user control that shows one course chapter: title, price label, plain-text description, an
 * image slider, one file control per course file, and a pay button. Callers must set ClassInfo,
 * CourseFiles, ImageUrl, PriceValue, CourseClass and Course before the control loads, because the
 * Loaded handler reads them at once. On load it fetches application details for the file URL, asks
 * ListManagement whether the price is saleable, and fills the form. Paying opens a modal
 * PaymentDialog, then reloads the course and, if its price string is now "-2", redraws the form as
 * paid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CaldaTec.Control;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Dilaogs;
using CaldaTec.Logic;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using CaldaTec.View;

namespace CaldaTec.ViewControls
{
    /// <summary>
    ///     Interaction logic for ShowCourseChapterWinControl.xaml
    /// </summary>
    public partial class ShowCourseChapterWinControl : UserControl
    {
        /// <summary>
        /// Holds the passed control only when it is a CourseShowInfoWinControl, otherwise null; the
        /// return button and each file control's ClassDescription both read it.
        /// </summary>
        private readonly UserControl _baseControl;
        /// <summary>
        /// Set by IsSaleable during load; LoadClassInfoToForm uses it to hide the pay button and
        /// passes it to every file control.
        /// </summary>
        private bool _isPayed;

        public ClassInformation ClassInfo;

        public List<CourseFile> CourseFiles;
        /// <summary>
        /// Filled by ref from ServiceConfig on load; its FileUrl is handed to every file control,
        /// including after payment.
        /// </summary>
        private ApplicationDetails _applicationDetails;
        public string ImageUrl { get; set; }
        public string PriceValue;

        private string _returnMessage;

        private string _responseMessage;

        /// <summary>
        ///     使用者
        /// </summary>
        private readonly User _user;

        private List<CourseClass> classList;
        
        public CourseClass CourseClass;
        public Course Course;

        private ShowCourseChapterWinControl()
        { }

        public ShowCourseChapterWinControl(UserControl baseControl, User user)
        {
            _baseControl = baseControl as CourseShowInfoWinControl;
            _user = user;
            InitializeComponent();
            Loaded += ClassShowWindow_Loaded;
            // Lets XAML bindings reach this control's public members such as ImageUrl.
            DataContext = this;
        }

        /// <summary>
        ///     按返回按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            WindowGenerator.GetGenerator().Show(_baseControl);
        }


        private void ClassShowWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // These exact price strings disable paying; the comparison is textual, so a value like
            // "0.0" would not match.
            if (ClassInfo.Price == "-1" || ClassInfo.Price == "0" || ClassInfo.Price == "-3")
                PayBtn.IsEnabled = false;

            var imageUri =
                new Uri(ResourceReader.GetInstance().GetBaseUrl() + "/" + ImageUrl);
            CourseImage.Source = new BitmapImage(imageUri);
            // Clears any override cursor (such as a wait cursor) on the UI dispatcher.
            Application.Current.Dispatcher.Invoke(
                delegate { Mouse.OverrideCursor = null; }
            );
            // On failure the conflict message is shown and loading stops, leaving the description,
            // files and slider unfilled.
            if (!ServiceConfig.GetInstance().ApplicationDetails(_user.Uuid, _user.ApiToken, "", ref _applicationDetails))
            {
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("ConfilctError"));
                return;
            }

            if (ClassInfo == null) return;
            // The price string is parsed as a float; IsSaleable writes both the paid flag and the
            // message that becomes the price label.
            ListManagement.GetInstance().IsSaleable(float.Parse(ClassInfo.Price), ref _isPayed, ref _returnMessage);
            
            LoadClassInfoToForm(ClassInfo, _isPayed, _returnMessage, _applicationDetails.FileUrl, CourseFiles);
            //加载图片组件
            ImageSlider.Sliders = ClassInfo.Slider;
            ImageSlider.PreviewsUserControl = this;
            ImageSlider.User = _user;
            // Begin runs only after the sliders, owning control and user have been assigned.
            ImageSlider.Begin();
        }

        /// <summary>
        ///     支付
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PayBtn_Click(object sender, RoutedEventArgs e)
        {
            //出现付费窗口
            var paymentDialog =
                new PaymentDialog(_user, PriceValue, CourseClass.Uuid);
            // Dims the main container while the modal dialog blocks, then restores full opacity
            // when it closes.
            WindowGenerator.GetGenerator().Container.Opacity = 0.2;
            paymentDialog.ShowDialog();
            WindowGenerator.GetGenerator().Container.Opacity = 1;
            //更新本地课程信息
            if (!BusinessLogic.GetInstance().GetSingleCourse(_user.Uuid, _user.ApiToken, ClassInfo.Uuid, ref ClassInfo,
                    ref _responseMessage,
                    ref CourseFiles, ref classList)) return;
            // GetSingleCourse replaced ClassInfo, CourseFiles and classList by ref; a "-2" price
            // is treated as paid, so the form is redrawn with isPayed true, which hides the pay
            // button.
            if (ClassInfo.Price == "-2")
            {
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("PaymentSuccess"));
                CourseCostLbl.Content = MessageReturn.GetInstance().ReturnMessageById("Payed");
                LoadClassInfoToForm(ClassInfo, true, MessageReturn.GetInstance().ReturnMessageById("Payed"),
                    _applicationDetails.FileUrl,
                    CourseFiles);
            }
        }

        /// <summary>
        ///     检查是否付费
        /// </summary>
        /// <param name="flag">是否付费</param>
        private void CheckPayed(bool flag)
        {
            // Hidden keeps the button's layout space, unlike Collapsed.
            PayBtn.Visibility = flag ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        ///     将课程信息加载到表单中
        /// </summary>
        /// <param name="classInformation">课程信息</param>
        /// <param name="isPayed">是否可订阅</param>
        /// <param name="price">价格</param>
        /// <param name="fileUrl">文件URL信息</param>
        private void LoadClassInfoToForm(ClassInformation classInformation, bool isPayed, string price, string fileUrl,
            List<CourseFile> courseFiles)
        {
            CourseTitleLbl.Text = classInformation.Title;
            CourseCostLbl.Content = price;
            // Clearing first keeps a reload after payment from stacking a second description
            // paragraph.
            CourseDescriptionRichTextBox.Document.Blocks.Clear();
            var description = FileManager.GetInstance().HtmlTextToNormalText(classInformation.Description);
            CourseDescriptionRichTextBox.Document.Blocks.Add(new Paragraph(new Run(description)));
            CheckPayed(isPayed);

            // Cleared for the same reason, so a reload replaces rather than appends the file
            // controls.
            FilesStackPanel.Children.Clear();
            var i = 0;
            foreach (var courseFile in courseFiles)
            {
                // Each file control gets its own new UnitOfWork and a name from the counter, so
                // three files yield fc0, fc1 and fc2.
                var fileControl = new FileControl(new UnitOfWork<QuaviriaDbContext>())
                {
                    Name = "fc" + i,
                    CourseFile = courseFile,
                    IsPayed = isPayed,
                    FileUrl = fileUrl,
                    SubClassDescription = classInformation.Description,
                    ClassDescription = (_baseControl as CourseShowInfoWinControl).Summary,
                    CourseClass = CourseClass,
                    Course = Course,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                FilesStackPanel.Children.Add(fileControl);

                i++;
            }
        }
    }
}
