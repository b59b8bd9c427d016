/*
 * Shows one message's title, date and body in a window centred over the generator's container and
 * draggable by its header. Callers set the text through write-only properties. When the window
 * loads, a title wider than the header scrolls across the canvas without end.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldaTec.Public;

namespace CaldaTec.View
{
    /// <summary>
    /// Interaction logic for MessageDetailWindow.xaml
    /// </summary>
    public partial class MessageDetailWindow : Window
    {
        public MessageDetailWindow()
        {
            InitializeComponent();
            PointToCenterContainer();
            this.Loaded += MessageDetailWindow_Loaded;
        }

        private void MessageDetailWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The width is measured from the label's current content, so MessageTitle must be set
            // before the window loads; a null Content would throw here.
            Size size = Helpers.MeasureString(MessageTitleLbl.Content.ToString(), MessageTitleLbl);

            // The animation moves the label's right offset from just off the edge (minus its
            // width) to the canvas width. Duration is twice the title width times 0.01 seconds, so
            // a 400-pixel title takes 8 seconds.
            System.Windows.Media.Animation.DoubleAnimation animation = new System.Windows.Media.Animation.DoubleAnimation
            {
                From = -size.Width,
                To = CanvasLabel.ActualWidth,
                RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever,
                Duration = new Duration(TimeSpan.FromSeconds((size.Width + size.Width) * .01))
            };
            if (size.Width > HeaderGrid.ActualWidth)
            {
                MessageTitleLbl.BeginAnimation(Canvas.RightProperty, animation);
            }
        }

        private void PointToCenterContainer()
        {
            double mainWindowWidth = WindowGenerator.GetGenerator().Container.ActualWidth;
            double mainWindowHeight = WindowGenerator.GetGenerator().Container.ActualHeight;
            // Centres on the container's size rather than the screen. Math.Abs keeps the offset
            // positive when the window is larger than the container, e.g. a container of 800 and a
            // window of 1000 give 100.
            Left = Math.Abs((mainWindowWidth - this.Width) / 2);
            Top = Math.Abs((mainWindowHeight - this.Height) / 2);
        }

        public string MessageDetail
        {
            set
            {
                // Existing blocks are cleared first, so setting the text again replaces it rather
                // than appending.
                MessageDetailLbl.Document.Blocks.Clear();
                MessageDetailLbl.Document.Blocks.Add(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(value)));
            }
        }

        public string MessageDate
        {
            set => MessageDateLbl.Content = value;
        }

        public string MessageTitle
        {
            set => MessageTitleLbl.Content = value;
        }

        private void HeaderGrid_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
