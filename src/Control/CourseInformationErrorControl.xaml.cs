/*
 * Shows an error text in a label once loaded. The message is either passed in or looked up by the
 * "NoCourseFound" id.
 */
using System.Windows;
using CaldaTec.Public;

namespace CaldaTec.Control
{
    /// <summary>
    /// Interaction logic for CourseInformationErrorControl.xaml
    /// </summary>
    public partial class CourseInformationErrorControl
    {
        private readonly string _message;

        public CourseInformationErrorControl()
        {
            InitializeComponent();
            Loaded += CorseInformationErrorControl_Loaded;
            _message = MessageReturn.GetInstance().ReturnMessageById("NoCourseFound");
        }

        /// <summary>
        /// The message is stored here and written to the label only when Loaded fires.
        /// </summary>
        public CourseInformationErrorControl(string message)
        {
            _message = message;
            InitializeComponent();
            Loaded += CorseInformationErrorControl_Loaded;
        }

        private void CorseInformationErrorControl_Loaded(object sender, RoutedEventArgs e)
        {
            ErrorMessageLbl.Content = _message;
        }
    }
}
