/*
 * Shows a list of question controls and lets the user open a separate dialog to send a question.
 * On load it fills AllQuestionsPanel with five QuestinControl instances and then clears the wait
 * cursor that WindowGenerator sets before calling ShowDialog.
 */
using System.Windows;
using System.Windows.Input;

namespace CaldaTec.View
{
    /// <summary>
    /// Interaction logic for UsersQuestionsWindow.xaml
    /// </summary>
    public partial class UsersQuestionsWindow : Window
    {
        public string uuid;
        public string apiToken;

        public UsersQuestionsWindow()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.Manual;

            Loaded += UsersQuestionsWindow_Loaded;
        }

        private void UsersQuestionsWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Five controls are added in a fixed order. Only the first two get like and dislike
            // counts (10/15 and 4/6); the other three keep the control's defaults.
            Control.QuestinControl QC1 = new Control.QuestinControl();
            QC1._likeCount = 10; QC1._dislikeCount = 15;
            Control.QuestinControl QC2 = new Control.QuestinControl();
            QC2._likeCount = 4; QC2._dislikeCount = 6;
            Control.QuestinControl QC3 = new Control.QuestinControl();
            Control.QuestinControl QC4 = new Control.QuestinControl();
            Control.QuestinControl QC5 = new Control.QuestinControl();

            AllQuestionsPanel.Children.Add(QC1);
            AllQuestionsPanel.Children.Add(QC2);
            AllQuestionsPanel.Children.Add(QC3);
            AllQuestionsPanel.Children.Add(QC4);
            AllQuestionsPanel.Children.Add(QC5);

            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
        }

        private void SendQuestionBtn_Click(object sender, RoutedEventArgs e)
        {

            // The wait cursor covers only the construction of SendQuestionWindow and is cleared
            // before ShowDialog, so the dialog opens with the normal cursor.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Mouse.OverrideCursor = Cursors.Wait;
            });

            SendQuestionWindow sendQuestionWindow = new SendQuestionWindow();
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
            sendQuestionWindow.ShowDialog();
        }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
