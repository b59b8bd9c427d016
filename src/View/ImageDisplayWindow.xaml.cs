/*
 * Displays an image loaded from a path in a window that asks Windows to exclude it from screen
 * capture.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using CaldaTec.Logic;

namespace CaldaTec.View
{
    /// <summary>
    /// Interaction logic for ImageDisplayWindow.xaml
    /// </summary>
    public partial class ImageDisplayWindow : Window
    {
        private readonly string _imagePath;
        public ImageDisplayWindow(string imagePath)
        {
            _imagePath = imagePath;
            InitializeComponent();
            this.Loaded += ImageDisplayWindow_Loaded;
        }

        /// <summary>
        /// The window handle exists only once the window has been created, so the display affinity
        /// is set here on load rather than in the constructor. The image is set after that.
        /// </summary>
        private void ImageDisplayWindow_Loaded(object sender, RoutedEventArgs e)
        {
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            WindowDisplayAffinity.SetWindowDisplayAffinity(hwnd, WindowDisplayAffinity.WDA_EXCLUDEFROMCAPTURE);
            // The path goes straight into a Uri, so it must be absolute or a UriFormatException is
            // thrown.
            MainImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(_imagePath));
        }
    }
}
