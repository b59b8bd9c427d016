/*
 * A WPF window whose constructor only builds its XAML-declared content.
 */
using System.Windows;

namespace CaldaTec.View
{
    /// <summary>
    /// Interaction logic for LoadigWindow.xaml
    /// </summary>
    public partial class LoadigWindow : Window
    {
        public LoadigWindow()
        {
                                    // Builds the controls from the XAML; named elements stay null
                                    // until this runs.
                                    InitializeComponent();
                                                    }
    }
}
