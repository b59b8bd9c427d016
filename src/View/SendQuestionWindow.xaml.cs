/*
 * Window for sending a question. It asks for manual start-up placement and closes when its return
 * button is clicked.
 */
using System.Windows;
using System.Management;
using MahApps.Metro.Controls;
using Microsoft.Extensions.DependencyInjection;
using CaldaTec.Public;
using CaldaTec.Model.DbModels;
using System.IO;
using Path = System.IO.Path;
using System.Windows.Threading;
using CaldaTec.Struct;
using System.Windows.Controls;
using System.CodeDom.Compiler;
using System.Windows.Media.Animation;
using CaldaTec.Model;

namespace CaldaTec.View
{
    /// <summary>
    /// Interaction logic for SendQuestionWindow.xaml
    /// </summary>
    public partial class SendQuestionWindow : Window
    {
        public SendQuestionWindow()
        {
            InitializeComponent();
            // Manual placement means WPF positions the window from its Left and Top values instead
            // of centring it.
            WindowStartupLocation = WindowStartupLocation.Manual;

        }

        private void SendQuestionBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
