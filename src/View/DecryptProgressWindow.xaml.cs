/*
 * Shows a progress window while FileManager writes a decrypted temporary copy of a file. The work
 * starts when the window loads, the resulting path is stored, and the window then closes itself.
 * The cancel button asks for confirmation, then signals FileManager's shared token source. Callers
 * read the path afterwards through GetDecryptedFileFullNameAsync.
 */
using System.Threading.Tasks;
using System.Windows;
using CaldaTec.Public;

namespace CaldaTec.View
{
    /// <summary>
    /// Interaction logic for DecryptProgressWindow.xaml
    /// </summary>
    public partial class DecryptProgressWindow : Window
    {
        private readonly string _fileFullName;
        private string _decryptedFileFullName;

        public async Task<string> GetDecryptedFileFullNameAsync()
        {
            // Returns null while no path is stored, e.g. before loading has finished or when the
            // temp-file call gave back an empty result.
            if (!string.IsNullOrEmpty(_decryptedFileFullName))
            {
                return await Task.Run(() => _decryptedFileFullName);
            }
            else
                return null;
        }
        public DecryptProgressWindow(string fileFullName)
        {
            InitializeComponent();
            _fileFullName = fileFullName;
            this.Loaded += DecryptProgressWindow_Loaded;
        }
        private async void DecryptProgressWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //آدرس فایلی   که لغو رمز شده است را در متغیر زیر قرار میدهیم
            _decryptedFileFullName =
                await FileManager.GetInstance().CreateTempFileAsync(_fileFullName);
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("Are you sure to cancel opening ?", "Warning", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                // The token source belongs to the shared FileManager instance, so cancelling
                // reaches whatever operation is watching that source.
                FileManager.GetInstance().tokenSource.Cancel();
                Close();
            }
        }
    }
}
