/*
 * Drives the second login step, where the user types a five-digit code into five single-character
 * boxes and the window checks it through BusinessLogic. The check uses the mobile number, country
 * code and send response that the caller assigns to the public fields before showing the window.
 * Loading starts a one-second DispatcherTimer countdown from the server's expiry time, or from 90
 * seconds; when it runs out the boxes are disabled and cleared and the resend label appears, and a
 * resend restarts the countdown. A confirmed user with both names is saved locally and the main
 * shell opens, while one without names goes to a profile form.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Logic;
using CaldaTec.Model.ModelClass;
using User = CaldaTec.Model.ModelClass.ApiUser;
using CaldaTec.Public;
using CaldaTec.ViewControls;

namespace CaldaTec.View.Login
{
    /// <summary>
    /// Interaction logic for UserAccessVerifyCodeWindow.xaml
    /// </summary>
    public partial class UserAccessVerifyCodeWindow
    {
        /// <summary>
        /// Concatenation of the five code boxes, rebuilt on each verify click.
        /// </summary>
        private string _verificationCode;
        private string _verifyMobileHint;
        /// <summary>
        /// Fallback countdown in seconds, used when the send response carries no expiry time.
        /// </summary>
        private readonly int _countDownStartValue = 90;
        /// <summary>
        /// Filled by BusinessLogic through ref with the message shown when sending or checking
        /// fails.
        /// </summary>
        private string _responseMessage;
        /// <summary>
        /// Set by the caller's object initializer before Show; read on load for the hint, and on
        /// verify and resend.
        /// </summary>
        public string _mobileNumber;
        public string _countryCode;
        /// <summary>
        /// Replaced by each CountDownTimer call; both verify branches stop the current timer before
        /// closing the window.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Remaining time that the tick handler compares with zero to decide when code entry
        /// expires.
        /// </summary>
        private TimeSpan _time;
        private bool _isUserExist = false;
        /// <summary>
        /// Filled through ref by CheckVerificationCode; its first and last names decide which
        /// window follows.
        /// </summary>
        private User _user;
        /// <summary>
        /// Must be assigned before the window loads, because the Loaded handler reads Expire_time
        /// from it; a resend overwrites it by ref.
        /// </summary>
        public UserSendVerficationResponse sendCodeResponse;
        private readonly IUnitOfWork<Dal.DatabaseContext.QuaviriaDbContext> _db;
        /// <summary>
        /// Position read from the focused box's Tag on each key release.
        /// </summary>
        private int textBoxCount = 0;
        public UserAccessVerifyCodeWindow(IUnitOfWork<Dal.DatabaseContext.QuaviriaDbContext> db)
        {
            _db = db;
            InitializeComponent();

            // Setup waits for Loaded because the caller assigns the public fields in an object
            // initializer, which runs only after this constructor returns.
            Loaded += UserAccessVerifyCodeWindow_Loaded;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        private void UserAccessVerifyCodeWindow_Loaded(object sender, RoutedEventArgs e)
        {
            CodeFirstPartTextBox.Focus();
            _verifyMobileHint = string.Format("کد ارسال شده به شماره {0} را وارد نمایید", _mobileNumber);
            MobileHintLbl.Content = _verifyMobileHint;
            // Expire_time is a string of seconds, so "120" gives a 120-second countdown; null
            // falls back to 90, and a non-numeric value makes int.Parse throw.
            var countDownStartValue = sendCodeResponse.Expire_time != null ? int.Parse(sendCodeResponse.Expire_time) : _countDownStartValue;
            CountDownTimer(countDownStartValue);
        }

        private void VerifyCodeBtn_Click(object sender, RoutedEventArgs e)
        {
            _verificationCode = CodeFirstPartTextBox.Text + CodeSecondPartTextBox.Text + CodeThirdPartTextBox.Text + CodeFourthPartTextBox.Text + CodeFifthPartTextBox.Text;
            // With one digit per box, any empty box leaves the code under five characters (four
            // filled boxes give length 4); the user is warned and nothing is sent.
            if (_verificationCode.Length < 5)
            {
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("VerificationInvalid"), MessageReturn.GetInstance().ReturnMessageById("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
                return;
            }

            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });

            // On success CheckVerificationCode fills _user by ref; on failure it fills
            // _responseMessage, which the else branch shows.
            if (BusinessLogic.GetInstance().CheckVerificationCode(_verificationCode, _mobileNumber, _countryCode, ref _responseMessage, ref _user))
            {
                // Both names present marks an account that has finished registration; otherwise
                // the profile form must collect them.
                _isUserExist = !string.IsNullOrEmpty(_user.FirstName) && !string.IsNullOrEmpty(_user.LastName);

                if (_isUserExist)
                {
                    // Local record marked as logged in and keyed by Uuid; a null Image leaves the
                    // Image column null through the null-conditional operator.
                    var user = new Model.DbModels.User
                    {
                        ApiToken = _user.Api_token,
                        FirstName = _user.FirstName,
                        LastName = _user.LastName,
                        Gender = _user.Gender,
                        Image = _user.Image?.BaseUri.ToString(),
                        Mobile = _user.Mobile,
                        ReagentCode = _user.ReagentCode,
                        Status = _user.Status,
                        Uuid = _user.Uuid,
                        Wallet = _user.Wallet,
                        IsLoggedIn = true,
                        CountryCode = _countryCode
                    };

                    var generator = WindowGenerator.GetGenerator(user);
                    // Stopping the countdown keeps its tick handler from running against this
                    // window after it closes.
                    _timer.Stop();
                    Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });

                    // Insert or update is chosen by whether a row with the same Uuid already
                    // exists, so a returning user's row is updated instead of inserted again.
                    var userdb = _db.UserRepository.GetByUuid(user.Uuid);
                    try
                    {
                        if (userdb == null)
                            _db.UserRepository.Insert(user);
                        else
                        {
                            _db.UserRepository.Update(user);
                        }
                        _db.Save();
                    }
                    catch (Exception ex)
                    {
                        // A failed save is only logged; the window still closes and the shell
                        // opens with the in-memory user.
                        Logger.GetInstance().WriteExceptionLog(ex);
                    }

                    Close();
                    // The generator was obtained for this user before the save, and its shell now
                    // shows the access control for the same in-memory user.
                    generator.Show(new AccessWinControl(user));
                }
                else
                {
                    // Only the token and uuid are passed on; the profile form is shown modally
                    // after this window closes.
                    var userDataFullFilling = new View.Profile.UserDatafullnessWindow
                    {
                        api_token = _user.Api_token,
                        uuid = _user.Uuid
                    };
                    _timer.Stop();
                    Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                    Close();
                    userDataFullFilling.ShowDialog();
                }
            }
            else
            {
                // The cursor is reset before the message box so the wait cursor does not stay over
                // the dialog.
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
            }
        }

        /// <summary>
        /// Once the box already holds a character, the next key press moves focus to the following
        /// element in tab order, so typing flows across the boxes.
        /// </summary>
        private void Textbox_KeyDown(object sender, KeyEventArgs e)
        {
            var currentTextbox = e.Source as TextBox;
            if (currentTextbox.Text.Length == 1)
            {
                currentTextbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            var currentTextbox = e.Source as TextBox;

            if (currentTextbox == null)
                return;

            // Each code box's Tag must hold its numeric position, with 0 for the first, or
            // int.Parse throws; position 0 stops backspace from leaving the first box.
            textBoxCount = int.Parse(currentTextbox.Tag.ToString());
            // Backspace on an already empty box steps back to the previous one; for example, after
            // the second box is cleared, another backspace moves focus to the first.
            if (e.Key == Key.Back && currentTextbox.Text.Length == 0 && textBoxCount != 0)
            {
                currentTextbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                textBoxCount--;
            }
        }

        private void NumericTextBox(object sender, TextCompositionEventArgs e)
        {
            // Input containing any non-digit, such as "a" or "-", is marked handled and never
            // reaches the box, while "7" passes.
            var regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        private void HyperlinkChangePhoneNumber_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
            var win = new UserAccessWindow();
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
            Close();
            win.ShowDialog();
        }

        private void HyperlinkResendVerificationCode_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
            // The stored number is sent without its first character; on success sendCodeResponse
            // is replaced by ref, bringing the new expiry time.
            if (!BusinessLogic.GetInstance().SendVerificationCode(_mobileNumber.Substring(1), _countryCode, ref _responseMessage, ref sendCodeResponse))
            {
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(_responseMessage, MessageReturn.GetInstance().ReturnMessageById("Warning"), MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
                return;
            }
            var countDownStartValue = sendCodeResponse.Expire_time != null ? int.Parse(sendCodeResponse.Expire_time) : _countDownStartValue;
            CountDownTimer(countDownStartValue);
            // Re-enables and clears the boxes that were disabled when the previous countdown ran
            // out.
            TextBoxController(true);
            CodeFirstPartTextBox.Focus();
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
        }

        private void CountDownTimer(int CountDownStartValue)
        {
            // The resend label stays hidden until the countdown ends.
            ResendCodeLbl.Visibility = Visibility.Hidden;
            CountDownLbl.Visibility = Visibility.Visible;

            _time = TimeSpan.FromSeconds(CountDownStartValue);
            // Ticks once a second on the application dispatcher, so the handler can set controls
            // directly. The captured parameter is decremented after it is shown: starting at 3,
            // the label reads 3, 2, 1, 0, and the fourth tick finds _time at zero and ends entry.
            _timer = new DispatcherTimer(new TimeSpan(0, 0, 1), DispatcherPriority.Normal, delegate
            {
                CountDownLbl.Content = string.Format($"{CountDownStartValue.ToString()} ثانیه تا دریافت مجدد کد  ");

                if (_time == TimeSpan.Zero)
                {
                    _timer.Stop();
                    ResendCodeLbl.Visibility = Visibility.Visible;
                    CountDownLbl.Visibility = Visibility.Hidden;
                    TextBoxController(false);
                }

                _time = _time.Add(TimeSpan.FromSeconds(-1));
                CountDownStartValue--;

            },Application.Current.Dispatcher);

            _timer.Start();
        }

        /// <summary>
        /// True re-enables the boxes and false disables them; in both cases all five boxes are
        /// cleared.
        /// </summary>
        private void TextBoxController(bool Flag)
        {
            CodeFirstPartTextBox.IsEnabled = Flag;
            CodeSecondPartTextBox.IsEnabled = Flag;
            CodeThirdPartTextBox.IsEnabled = Flag;
            CodeFourthPartTextBox.IsEnabled = Flag;
            CodeFifthPartTextBox.IsEnabled = Flag;

            CodeFirstPartTextBox.Text = null;
            CodeSecondPartTextBox.Text = null;
            CodeThirdPartTextBox.Text = null;
            CodeFourthPartTextBox.Text = null;
            CodeFifthPartTextBox.Text = null;
        }

        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing on the element starts a window drag; DragMove throws unless the left mouse
            // button is down.
            DragMove();
        }
    }
}
