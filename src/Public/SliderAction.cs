/*
 * Carries out the action attached to a slider item for a given user. DoAction turns the slider's
 * numeric Action_Type into a SliderActionType and dispatches on it. Target actions fetch course or
 * category data through BusinessLogic and show a window control through WindowGenerator, handing
 * it the previous user control. Link actions open a URL in the default browser, and the player
 * action opens a modal media window. The data-loading paths set a wait cursor on the UI thread
 * first, and OpenCourse and OpenCategory share the _responseMessage field as the error text filled
 * by the business calls.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldaTec.Enum;
using CaldaTec.Logic;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.View;
using CaldaTec.ViewControls;
using Slider = CaldaTec.Model.ModelClass.Slider;

namespace CaldaTec.Public
{
    public class SliderAction
    {
        /// <summary>
        /// Read once when the instance is created and used only to build the media file address.
        /// </summary>
        private readonly string _baseUri = ResourceReader.GetInstance().GetBaseUrl();
        private readonly Slider _slider;
        private readonly User _user;
        /// <summary>
        /// Passed into each course, training and category window control opened here.
        /// </summary>
        private readonly UserControl _previewsUserControl;
        /// <summary>
        /// Filled by reference by the business calls in OpenCourse and OpenCategory and shown in
        /// their failure message box.
        /// </summary>
        private string _responseMessage;

        public SliderAction(
            Slider slider,
            User user,
            UserControl previewsUserControl
        )
        {
            _slider = slider;
            _user = user;
            _previewsUserControl = previewsUserControl;
        }

        public void DoAction()
        {
            // A non-numeric Action_Type makes int.Parse throw, and a number not defined in the
            // enum matches no case and reaches the default branch.
            var actionType = (SliderActionType) int.Parse(_slider.Action_Type);

            switch (actionType)
            {
                case SliderActionType.OpenBaseOnTarget:
                    // Target names the kind of item that Action_Uuid identifies.
                    OpenTarget(_slider.Target, _slider.Action_Uuid);
                    break;
                case SliderActionType.OpenSite:
                    OpenSite(_slider.Action_Uuid);
                    break;
                case SliderActionType.OpenInstagram:
                    OpenInstagram(_slider.Action_Uuid);
                    break;
                case SliderActionType.OpenTelegram:
                    OpenTelegram(_slider.Action_Uuid);
                    break;
                case SliderActionType.OpenPlayer:
                    // The file path is joined to the base URL with one slash, so a base that ends
                    // in a slash gives a double slash.
                    OpenPlayer($"{_baseUri}/{_slider.File.Path}");
                    break;
                // This case and OpenWebViewPage are accepted but do nothing, so they don't throw
                // the way undefined values do.
                case SliderActionType.SingeProductStore:
                    break;
                case SliderActionType.OpenWebViewPage:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void OpenTarget(
            string target,
            string uuid
        )
        {
            // Matching ignores letter case, and a target other than the three names does nothing.
            switch (target.ToLower())
            {
                case "category":
                    OpenCategory(uuid);
                    break;

                case "course":
                    OpenCourse(uuid);
                    break;

                case "training":
                    OpenTraining(uuid);
                    break;
            }
        }

        private void OpenCourse(string uuid)
        {
            // The cursor is set through the dispatcher so the change happens on the UI thread.
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
            var classInformation = new ClassInformation();
            var courseFiles = new System.Collections.Generic.List<CourseFile>();
            var classList = new System.Collections.Generic.List<CourseClass>();

            // On success the call fills the class information, course files and class list through
            // their ref parameters.
            if (BusinessLogic.GetInstance().GetSingleCourse(_user.Uuid, _user.ApiToken, uuid, ref classInformation,
                ref _responseMessage, ref courseFiles, ref classList))
            {
                // A successful call with no classes shows nothing, though the cursor is still
                // reset below.
                if (classList != null && classList.Any())
                {
                    // The course is rebuilt from the parent fields of the first class, which
                    // exists because Any was checked.
                    WindowGenerator.GetGenerator().Show(new ShowCourseChapterWinControl(_previewsUserControl, _user)
                    {
                        Course = new Course
                        {
                            Uuid = classList.FirstOrDefault().ParentUuid,
                            Description = classList.FirstOrDefault().ParentDescription,
                            Title = classList.FirstOrDefault().ParentTitle
                        },
                        CourseClass = new CourseClass(),
                        ClassInfo = classInformation,
                        ImageUrl = classInformation.Image,
                        PriceValue = classInformation.Price,
                        CourseFiles = courseFiles
                    });
                }
            }
            else
            {
                MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("FailOperation"),
                    MessageBoxButton.OK, MessageBoxImage.Warning,
                    MessageBoxResult.OK, MessageBoxOptions.RtlReading);
            }

            // Reached on both the success and failure paths.
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
        }

        private void OpenTraining(string uuid)
        {
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });

            var classInformation = new ClassInformation();
            // A local message is used here, so the shared _responseMessage field is left
            // unchanged.
            var responseMessage = "";
            var courseFiles = new System.Collections.Generic.List<CourseFile>();
            var classList = new System.Collections.Generic.List<CourseClass>();

            if (!BusinessLogic.GetInstance().GetSingleCourse(_user.Uuid, _user.ApiToken, uuid, ref classInformation,
                ref responseMessage, ref courseFiles, ref classList))
            {
                // The cursor is cleared before the message box so the dialog isn't shown under the
                // wait cursor.
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(responseMessage, MessageReturn.GetInstance().ReturnMessageById("FailOperation"),
                    MessageBoxButton.OK, MessageBoxImage.Warning,
                    MessageBoxResult.OK, MessageBoxOptions.RtlReading);
                return;
            }

            var message = string.Empty;
            bool boughtIt = false;
            // Price must parse as a float in the current culture or this throws; IsSaleable then
            // sets boughtIt and message, which become IsPayed and the displayed CoursePrice.
            ListManagement.GetInstance().IsSaleable(float.Parse(classInformation.Price), ref boughtIt,
                ref message);

            WindowGenerator.GetGenerator().Show(new CourseShowInfoWinControl(_previewsUserControl, _user)
            {
                UnitCount = classInformation.Introduce_count,
                Participant = classInformation.Bookmark,
                CourseId = uuid,
                CourseName = classInformation.Title,
                CoursePrice = message,
                IsPayed = boughtIt,
                Summary = classInformation.Description,
                Uuid = _user.Uuid,
                ApiToken = _user.ApiToken,
                BalanceWallet = _user.Wallet,
                PriceValue = classInformation.Price,
                Course = new Course
                {
                    Uuid = uuid,
                    Description = classInformation.Description,
                    Title = classInformation.Title
                }
            });
        }

        private void OpenCategory(string uuid)
        {
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
            var courseParents = new System.Collections.Generic.List<CourseParent>();
            var courseCategories = new System.Collections.Generic.List<CourseCategory>();


            // All categories and course parents are loaded, and the requested uuid is handed to
            // the window through CategoryUuid.
            if (BusinessLogic.GetInstance().GetCourseCategoryAll(_user.Uuid, _user.ApiToken, "", ref _responseMessage,
                ref courseParents,
                ref courseCategories))
            {
                var generator = WindowGenerator.GetGenerator();
                var windowControl =
                    new AllTrainingProductsWinControl(_previewsUserControl, _user, courseCategories, courseParents)
                    {
                        CategoryUuid = uuid
                    };
                generator.Show(windowControl);
            }
            else
            {
                // Only this failure path resets the cursor in this method.
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("Warning"),
                    MessageBoxButton.OK, MessageBoxImage.Warning,
                    MessageBoxResult.OK, MessageBoxOptions.RtlReading);
            }
        }

        private static void OpenPlayer(string address)
        {
            if (string.IsNullOrWhiteSpace(address)) return;

            var window = new MediaPlayerWindow(address);
            // ShowDialog blocks until the player window is closed.
            window.ShowDialog();
        }

        private static void OpenTelegram(string id)
        {
            if (string.IsNullOrWhiteSpace(id)) return;
            // The id becomes the path of a profile URL that already has a scheme, so OpenSite uses
            // it as it is.
            var uri = $@"https://telegram.me/{id}";
            OpenSite(uri);
        }

        private static void OpenInstagram(string id)
        {
            if (string.IsNullOrWhiteSpace(id)) return;
            var uri = $@"https://instagram.com/{id}";
            OpenSite(uri);
        }

        private static void OpenSite(string address)
        {
            if (string.IsNullOrWhiteSpace(address)) return;

            if (!address.StartsWith("https://") && !address.StartsWith("http://"))
            {
                address = $"https://{address}";
            }

            // The shell is asked for, so the URL opens in the default browser.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(address) { UseShellExecute = true });
        }
    }
}
