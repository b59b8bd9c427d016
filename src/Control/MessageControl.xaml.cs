/*
 * Displays one message as a user control. The creator fills the public fields before the control
 * loads, and MessageControl_Loaded copies them into the labels only once. An unread marker shows
 * while the status is "0" and hides once the expander opens. A button opens a modal window with
 * the full description.
 */
using System.Windows;
using System.Windows.Controls;
using CaldaTec.Model.DbModels;
using CaldaTec.View;

namespace CaldaTec.Control
{
    /// <summary>
    /// Interaction logic for MessageControl.xaml
    /// </summary>
    public partial class MessageControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The Loaded handler and the detail button read these fields, so they must be set before
        /// the control is shown; later changes do not reach the labels.
        /// </summary>
        public string uuid;
        public string apiToken;
        public string messageTitle;
        public string messageDate;
        public string messageSummary;
        public string messageDescription;
        public string messageStatus;

        public MessageControl()
        {
            InitializeComponent();
            Loaded += MessageControl_Loaded;
        }

        private void MessageControl_Loaded(object sender, RoutedEventArgs e)
        {
            MessageTitleLbl.Text=messageTitle;
            MessageDateLbl.Content=messageDate;
            MessageSummaryLbl.Content=messageSummary;
            // Only the exact string "0" shows the marker. Any other value, including null, hides
            // it.
            MessageStatusRadioButton.Visibility = messageStatus == "0" ? Visibility.Visible : Visibility.Hidden;
        }

        private void Expand(object sender, RoutedEventArgs e)
        {
            ((Expander) sender).Header = "بستن";
            // Opening the expander hides the marker for this instance only. Collapsing it again
            // does not bring the marker back.
            MessageStatusRadioButton.Visibility = Visibility.Hidden;
        }

     

        private void Collapse(object sender, RoutedEventArgs e)
        {
            ((Expander) sender).Header = "نمایش بیشتر";
          
        }

        private void ShowMessageDetailButton_OnClick(object sender, RoutedEventArgs e)
        {
            var messageDetailWindow=new MessageDetailWindow
            {
                MessageDetail = messageDescription,
                MessageDate = messageDate,
                MessageTitle = messageTitle
            };
            // ShowDialog blocks until the detail window is closed.
            messageDetailWindow.ShowDialog();
            
        }
    }
}
