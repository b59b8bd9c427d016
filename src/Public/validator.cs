/*
 * Single shared checker for empty input. Each method shows a right-to-left warning box and returns
 * false when the text is empty, and returns true otherwise.
 */
using System.Windows;
using System.Windows.Controls;


namespace CaldaTec.Public
{
    public sealed class Validator
    {
        private static Validator _instance;

        private Validator()
        {
        }

        public static Validator GetInstance()
        {
            if (_instance == null)
                _instance = new Validator();

            return _instance;
        }

        public bool ValidateMobileNumber(string mobileNo)
        {
            
            // Only an empty string fails; whitespace passes, and null throws on Length.
            if (mobileNo.Length == 0)
            {
                MessageBox.Show(
                    MessageReturn.GetInstance().ReturnMessageById("ContactNoValue"), " ", MessageBoxButton.OK,
                    MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);

                return false;
            }

            return true;
        }

        public bool ValidateTextBox(TextBox obj)
        {
            if (obj.Text.Length == 0)
            {
                MessageBox.Show(
                    MessageReturn.GetInstance().ReturnMessageById( obj.Name+"NoValue"), " ", MessageBoxButton.OK,
                    MessageBoxImage.Warning, MessageBoxResult.OK, MessageBoxOptions.RtlReading);

                return false;
            }

            return true;
        }

    }
}
