/*
 * Renders every page of the PDF with Docnet into a BGRA bitmap when the window loads. The page
 * images are stacked in PagesStackPanel with a 10-unit gap below each one. All pages are rendered
 * in one pass, on the UI thread, inside the Loaded handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Docnet.Core;
using Docnet.Core.Models;

namespace CaldaTec.View
{
    /// <summary>
    /// Shows the PDF at FilePath, one rendered image a page. FilePath must be set before the window
    /// loads.
    /// </summary>
    public partial class PdfReader : Window
    {
        public string FilePath { get; set; }

        public PdfReader()
        {
            InitializeComponent();
        }

        private void PdfReader_OnLoaded(object sender, RoutedEventArgs e)
        {
            Title = System.IO.Path.GetFileName(FilePath);
            // Docnet scales pages from these two dimensions, so each page's real width and height
            // are read back below instead of being assumed. The reader is disposed once the loop
            // ends.
            using (var document = DocLib.Instance.GetDocReader(FilePath, new PageDimensions(1080, 1920)))
            {
                for (var index = 0; index < document.GetPageCount(); index++)
                {
                    using (var page = document.GetPageReader(index))
                    {
                        var width = page.GetPageWidth();
                        var height = page.GetPageHeight();
                        // Bgra32 uses 4 bytes a pixel, so the stride is width * 4. For example, a
                        // page 1080 pixels wide has rows of 4320 bytes, which is how GetImage lays
                        // out its bytes. At 96 dpi, one pixel is one device-independent unit.
                        var bitmap = BitmapSource.Create(width, height, 96, 96, PixelFormats.Bgra32, null,
                            page.GetImage(), width * 4);
                        PagesStackPanel.Children.Add(new Image { Source = bitmap, Margin = new Thickness(0, 0, 0, 10) });
                    }
                }
            }
        }
    }
}
