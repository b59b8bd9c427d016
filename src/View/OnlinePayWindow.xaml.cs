/*
 * Hosts a WPF WebBrowser that opens the page at paymentUrl. The constructor writes a per-user
 * FEATURE_BROWSER_EMULATION value keyed by the process file name, and 11001 selects IE11 mode for
 * the embedded browser. On Loaded the browser is sized to the window, script error dialogs are
 * silenced through the underlying ActiveX control, and navigation starts.
 */
using System;
using System.Windows;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Win32;
using CaldaTec.Public;

namespace CaldaTec.View
{
    /// <summary>
    /// Interaction logic for OnlinePayWindow.xaml
    /// </summary>
    public partial class OnlinePayWindow : Window
    {
        public OnlinePayWindow()
        {
            InitializeComponent();
            //we need to setting this to fix unsupported issue of browser by some payment sites
            //stackoverflow.com/questions/25001320/how-to-set-web-browser-control-to-use-latest-version-of-ie-in-wpf
            Registry.SetValue("HKEY_CURRENT_USER\\SOFTWARE\\Microsoft\\Internet Explorer\\MAIN\\FeatureControl\\" +
                              "FEATURE_BROWSER_EMULATION", System.IO.Path.GetFileName(Environment.ProcessPath), 11001);

            this.Loaded += OnlinePayWindow_Loaded;
        }

        /// <summary>
        /// The caller must set this before the window loads, because new Uri throws on null.
        /// </summary>
        public string paymentUrl;

        private void OnlinePayWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Leaves 100 units of the window height outside the browser.
            PaymentBrowser.Height = Height - 100;
            PaymentBrowser.Width = Width;
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });

            // ActiveXInstance is non-public, so it is read by reflection; setting Silent on it
            // suppresses script error dialogs.
            dynamic activeX = this.PaymentBrowser.GetType().InvokeMember("ActiveXInstance",
                System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic, null, this.PaymentBrowser, new object[] { });
            activeX.Silent = true;

            // Navigate only starts loading, so the wait cursor is cleared as soon as the request
            // is made, not when the page finishes loading.
            PaymentBrowser.Navigate(new Uri(paymentUrl));
            Application.Current.Dispatcher.Invoke(() => { Mouse.OverrideCursor = null; });
        }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
