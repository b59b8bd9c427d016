/*
 * Shows a question's like and dislike counts. A double-click opens a modal question-and-response
 * window that receives the counts.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldaTec.Model.DbModels;

namespace CaldaTec.Control
{
    /// <summary>
    /// Interaction logic for QuestinControl.xaml
    /// </summary>
    public partial class QuestinControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Set these counts before Loaded fires, because they are copied into the labels just once.
        /// </summary>
        public int _likeCount;
        public int _dislikeCount;
        public string uuid;
        public string apiToken;

        public QuestinControl()
        {
            InitializeComponent();
            Loaded += QuestinControl_Loaded;
        }

        private void QuestinControl_Loaded(object sender, RoutedEventArgs e)
        {
            LikeCountLbl.Content = _likeCount;
            DislikeCountLbl.Content = _dislikeCount;
        }

        private void QuestionControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var questionAndResponseWindow = new CaldaTec.View.QuestionAndResponseWindow();
            // These assignments go through the window type, so they set static members shared by
            // every window instance. They must happen before ShowDialog, which blocks until the
            // window closes.
            View.QuestionAndResponseWindow._likeCount =_likeCount;
            View.QuestionAndResponseWindow._dislikeCount =_dislikeCount;
            questionAndResponseWindow.ShowDialog();
        }
    }
}
