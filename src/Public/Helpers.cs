using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CaldaTec.Public
{
    /// <summary>
    /// Layout helpers that work from WPF control font settings.
    /// </summary>
    public static class Helpers
    {
        #region *** Measure string for width and height ***

        /// <summary>
        /// Measures the string with the label's font and font size.
        /// </summary>
        /// <param name="candidate">String to be measured</param>
        /// <param name="label">font source label</param>
        /// <returns>width and height</returns>
        public static Size MeasureString(
            string candidate,
            Label label
        )
        {
            // The brush affects only drawing, not size, so any colour gives the same measurement.
            var brush = Brushes.Black;

            #region define the formatted text

            // Pixels per dip is fixed at 1, so the size is in device-independent units as at 96
            // DPI.
            var formattedText = new FormattedText(
                candidate,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(
                    label.FontFamily,
                    label.FontStyle,
                    label.FontWeight,
                    label.FontStretch),
                label.FontSize,
                brush,
                new NumberSubstitution(),
                1);

            #endregion

            // Height covers every line and Width the widest one, so multi-line text yields its
            // whole block size.
            return new Size(formattedText.Width, formattedText.Height);
        }

        #endregion
    }
}
