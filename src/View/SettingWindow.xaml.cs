/*
 * Settings window that deletes a user's downloaded files by type, clears stored data other than
 * user data, and centres itself in the main container. Each delete button first asks the user to
 * confirm and shows a wait cursor. It then removes the matching files from the user's folder along
 * with their repository records, saves the unit of work once, and reports success or failure. The
 * unit of work is created in the constructor and disposed when the window unloads, so the handlers
 * depend on the window still being loaded.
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
using System;
using System.Windows.Controls;
using System.IO;
using MahApps.Metro.Controls;
using Microsoft.AppCenter.Analytics;

using File = System.IO.File;
using System.Threading.Tasks;

namespace CaldaTec.View
{
    /// <summary>
    /// Interaction logic for SettingWindow.xaml
    /// </summary>
    public partial class SettingWindow : Window
    {
        private readonly User _user;
        private IUnitOfWork<QuaviriaDbContext> _db;
        public SettingWindow(User user)
        {
            _user = user;
            InitializeComponent();
            _db = new UnitOfWork<QuaviriaDbContext>();
        }

        /// <summary>
        /// Combines the working directory, then MDFS, then the user's Uuid.
        /// Directory.GetCurrentDirectory returns the process's working directory at call time, so
        /// changing it redirects where deletions happen.
        /// </summary>
        private string GetUserDownloadDirectory()
        {
            var directory = Directory.GetCurrentDirectory();
            var programDir = Path.Combine(directory, "MDFS");
            var path = Path.Combine(programDir, _user.Uuid);
            return path;
        }

        /// <summary>
        /// Shared by the delete buttons. If the user answers No, it returns at once with nothing
        /// changed.
        /// </summary>
        private async Task DeleteFile(FileType fileType)
        {
            if (MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("AreYouSureDeleteFiles"),
                    "", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                return;

            // The wait cursor is set before any disk work. It is cleared on both the success and
            // the failure path, each time before a message box appears.
            Application.Current.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
            try
            {
                var userDownloadDirectory = GetUserDownloadDirectory();
                // A missing user folder throws here. The catch logs it and reports the failure.
                var files = Directory.GetFiles(userDownloadDirectory);
                // Directory.GetFiles lists only top-level files, not subfolders. For Image, Video,
                // Audio and Pdf, FileManager classifies each path and files of another type are
                // skipped; Order deletes every listed file whatever its type.
                switch (fileType)
                {
                    case FileType.Image:
                        foreach (var file in files)
                        {
                            if (FileManager.GetInstance().GetFileType(file) != FileType.Image) continue;
                            // The disk file goes before its record. If File.Delete throws, that
                            // record and every later file are left as they were.
                            File.Delete(file);
                            _db.DownloadedFileRepository.DeleteFileByPath(file);
                        }

                        break;
                    case FileType.Video:
                        foreach (var file in files)
                        {
                            if (FileManager.GetInstance().GetFileType(file) != FileType.Video) continue;
                            File.Delete(file);
                            _db.DownloadedFileRepository.DeleteFileByPath(file);
                        }

                        break;
                    case FileType.Audio:
                        foreach (var file in files)
                        {
                            if (FileManager.GetInstance().GetFileType(file) != FileType.Audio) continue;
                            File.Delete(file);
                            _db.DownloadedFileRepository.DeleteFileByPath(file);
                        }

                        break;
                    case FileType.Pdf:
                        foreach (var file in files)
                        {
                            if (FileManager.GetInstance().GetFileType(file) != FileType.Pdf) continue;
                            File.Delete(file);
                            _db.DownloadedFileRepository.DeleteFileByPath(file);
                        }

                        break;
                    case FileType.Order:
                        foreach (var file in files)
                        {
                            File.Delete(file);
                            _db.DownloadedFileRepository.DeleteFileByPath(file);
                        }

                        break;
                }

                // Runs once after the loop. If any deletion threw, the catch is reached and this
                // save is skipped, but files already removed from disk stay removed.
                await _db.SaveAsync();
                GC.SuppressFinalize(files);
                GC.Collect();
                Application.Current.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("FilesDeleted"),
                    "", MessageBoxButton.OK);
            }
            catch (Exception exc)
            {
                Application.Current.Invoke(() => { Mouse.OverrideCursor = null; });
                Logger.GetInstance().WriteExceptionLog(exc);
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("FailOperation"));
            }
        }

        private async void DeleteVideosButton_OnClick(object sender, RoutedEventArgs e)
        {
            await DeleteFile(FileType.Video);
        }

        private async void DeleteAudiosButton_OnClick(object sender, RoutedEventArgs e)
        {
            await DeleteFile(FileType.Audio);
        }

        private async void DeletePdfsButton_OnClick(object sender, RoutedEventArgs e)
        {
            await DeleteFile(FileType.Pdf);
        }

        /// <summary>
        /// Uses the same confirmation and cursor handling as DeleteFile but touches no files; it
        /// asks the unit of work to delete all stored data except user data.
        /// </summary>
        private async void DeleteTempsButton_OnClick(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("AreYouSureDeleteFiles"),
                    "", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                return;
            Application.Current.Invoke(() => { Mouse.OverrideCursor = Cursors.Wait; });
            try
            {
                await _db.DeleteAllDataExceptUserData();
                Application.Current.Invoke(() => { Mouse.OverrideCursor = null; });
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("OperationSuccess"),
                    "", MessageBoxButton.OK);
            }
            catch (Exception exc)
            {
                Application.Current.Invoke(() => { Mouse.OverrideCursor = null; });
                Logger.GetInstance().WriteExceptionLog(exc);
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("FailOperation"));
            }
        }

        private async void DeleteAllFileButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Order is the DeleteFile case with no type filter, so this empties the user's folder
            // of all top-level files.
            await DeleteFile(FileType.Order);
        }

        private void ReturnBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void SettingWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            PointToCenterContainer();
        }
        /// <summary>
        /// Centres the window within WindowGenerator's container using the container's actual size.
        /// Example: a 1200-wide container and an 800-wide window give Left 200. Math.Abs keeps the
        /// offset positive, so a 1000-wide window in an 800-wide container gets Left 100 rather
        /// than -100.
        /// </summary>
        private void PointToCenterContainer()
        {
            double parentWith = WindowGenerator.GetGenerator().Container.ActualWidth;
            double parentHeight = WindowGenerator.GetGenerator().Container.ActualHeight;
            Left = Math.Abs((parentWith - Width) / 2);
            Top = Math.Abs((parentHeight - Height) / 2);

        }

        private void SettingWindow_OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Ends the unit of work together with the window; opening a new SettingWindow creates
            // a fresh one in its constructor.
            _db.Dispose();
        }
    }
}
