/*
 * Shows a like count and a dislike count and raises one of them each time its image is clicked.
 * The counts are static fields, so every instance of this window shares them, and reopening the
 * window shows the running totals rather than zeros. The Loaded handler copies the current totals
 * into the labels, and each click updates the field and its label together.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Input;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Model.DbModels;
using CaldaTec.Public;
using CaldaTec.Model;
using CaldaTec.Struct;
using System.Windows.Controls;
using System.IO;
using MahApps.Metro.Controls;
using Microsoft.AppCenter.Analytics;

using File = System.IO.File;

namespace CaldaTec.View
{
    /// <summary>
    /// Interaction logic for QuestionAndResponseWindow.xaml
    /// </summary>
    public partial class QuestionAndResponseWindow : Window
    {
        /// <summary>
        /// Static, so the total outlives any single window and starts at zero only once per
        /// process.
        /// </summary>
        public static int _likeCount;
        public static int _dislikeCount;
        public QuestionAndResponseWindow()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.Manual;

            Loaded += QuestionAndResponseWindow_Loaded;
        }

        private void QuestionAndResponseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            LikeCountLbl.Content = _likeCount;
            DislikeCountLbl.Content = _dislikeCount;
        }

        /// <summary>
        /// Increments first and then displays, so the label always shows the value just stored.
        /// </summary>
        private void LikeCounter()
        {
            _likeCount += 1;
            LikeCountLbl.Content = _likeCount;
        }
        private void DislikeCounter()
        {
            _dislikeCount += 1;
            DislikeCountLbl.Content = _dislikeCount;
        }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void LikeImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            LikeCounter();
        }

        private void DislikeImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            DislikeCounter();
        }
    }
}
