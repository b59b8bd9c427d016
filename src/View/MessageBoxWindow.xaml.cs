/*
 * Shows the current user's messages in a window placed centrally over the app's main container. On
 * Loaded it asks BusinessLogic for the messages using User.Uuid and User.ApiToken. If that
 * succeeds, each Message becomes a MessageControl added to AllMessagesStack; if not, the returned
 * text is shown as a warning. In both cases any global cursor override is cleared.
 */
using System;
using System.Windows;
using CaldaTec.Logic;
using System.Collections.Generic;
using System.Windows.Input;
using CaldaTec.Control;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;

namespace CaldaTec.View
{
    /// <summary>
    /// Interaction logic for MessageBoxWindow.xaml
    /// </summary>
    public partial class MessageBoxWindow : Window
    {

        protected User User { get; }

        /// <summary>
        /// GetUserMessages fills this by ref, and on failure _responseMessage carries the text to
        /// show.
        /// </summary>
        private List<Message> _messageList = new List<Message>();
        private string _responseMessage;
        public MessageBoxWindow(User user)
        {
            User = user;
            InitializeComponent();

            WindowStartupLocation = WindowStartupLocation.Manual;
            this.Loaded += MessageBoxWindow_Loaded;
            // Left and Top only take effect because WindowStartupLocation is Manual.
            PointToCenterContainer();

        }

        #region Method

        private void PointToCenterContainer()
        {
            double parentWidth = WindowGenerator.GetGenerator().Container.ActualWidth;
            double parentHeight = WindowGenerator.GetGenerator().Container.ActualHeight;
            // Math.Abs keeps the offset positive: a 1000-wide container with an 800-wide window
            // gives 100, and a 600-wide container gives Abs(-100) = 100 as well.
            this.Left = Math.Abs((parentWidth - Width) / 2);
            this.Top = Math.Abs((parentHeight - Height) / 2);
        }
        private void MessageBoxWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var i = 0;
            if (BusinessLogic.GetInstance().GetUserMessages(User.Uuid, User.ApiToken, ref _responseMessage, ref _messageList))
            {
                foreach (Message mess in _messageList)
                {
                    // Each control is named mc0, mc1 and so on, in list order.
                    MessageControl m = new MessageControl()
                    {
                        Name = $"mc{i}",
                        messageTitle = mess.Title,
                        messageDate = mess.Date,
                        messageSummary = mess.Summary,
                        messageDescription = mess.Description,
                        messageStatus = mess.Status
                    };
                    AllMessagesStack.Children.Add(m);
                    i++;
                }
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
            }
            else
            {
                Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(_responseMessage,
                    MessageReturn.GetInstance().ReturnMessageById("Warning"), MessageBoxButton.OK,
                    MessageBoxImage.Exclamation, MessageBoxResult.OK, MessageBoxOptions.RtlReading);
            }
        }
        #endregion

        #region Event

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void HeaderGrid_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the header move the window and throws unless the left mouse button is
            // down.
            DragMove();
        }
        #endregion
       
    }
}
