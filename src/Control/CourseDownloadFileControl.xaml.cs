/*
 * Shows one downloaded course file as a row with its title, size, a type-specific icon and a play
 * button label, and lets the user open or delete it. The file type is inferred from the local path
 * by FileManager, both when the row loads and again when play is clicked. Opening first runs a
 * modal decryption window and then hands the decrypted path to a viewer chosen by that type. When
 * the file is missing or deleted, the buttons are hidden and the file's database record is removed
 * by its Uuid.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using CaldaTec.Struct;
using CaldaTec.View;
using CaldaTec.View.Player;

namespace CaldaTec.Control
{
    /// <summary>
    /// Логическое взаимодействие для CourseDownloadFileControl.xaml
    /// </summary>
    public partial class CourseDownloadFileControl : UserControl
    {

        /// <summary>
        /// Database row for this file; its LocalPath, Title, Size and Uuid drive every step of this
        /// control.
        /// </summary>
        private readonly DownloadedFile _downloadedFile;
        /// <summary>
        /// Unit of work created per control; it loads the logged-in user and, in the play handler,
        /// drops the record of a missing file.
        /// </summary>
        private readonly IUnitOfWork<QuaviriaDbContext>  _db;
        /// <summary>
        /// Logged-in user, read once at construction; its country code and mobile number form the
        /// video watermark.
        /// </summary>
        private readonly User _user;
        public CourseDownloadFileControl(DownloadedFile downloadedFile)
        {
            _db = new UnitOfWork<QuaviriaDbContext>();
            _downloadedFile = downloadedFile;
            InitializeComponent();
            Loaded += CourseDownloadFileControl_Loaded;
            _user = _db.UserRepository.Get(x => x.IsLoggedIn);
        }
        private void CourseDownloadFileControl_Loaded(object sender, RoutedEventArgs e)
        {
            FileNameLbl.Content = _downloadedFile.Title;
            FileSizeLbl.Content = FileControl.DisplaySizeOfFile(_downloadedFile.Size);
            // The icon and button label follow the type that FileManager infers from the local
            // path.
            SetImageFileAndSetPlayBtnNameBaseOnType(FileManager.GetInstance().GetFileType(_downloadedFile.LocalPath));
        }
        #region events
        private async void PlayBtn_Click(object sender, RoutedEventArgs e)
        {
            if (File.Exists(_downloadedFile.LocalPath))
            {
                // Asks for confirmation; any answer but Yes returns before the cursor or any
                // window is touched.
                if (MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("AreYouWantDisplayThisFile"), "", MessageBoxButton.YesNo, MessageBoxImage.Asterisk) !=
                    MessageBoxResult.Yes) return;
                // The wait cursor is set application-wide before decryption and cleared again
                // after the viewer window is opened.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Mouse.OverrideCursor = Cursors.Wait;
                }));
                DecryptProgressWindow decryptProgressWindow = new DecryptProgressWindow(_downloadedFile.LocalPath);
                // ShowDialog blocks until the decryption window closes, so the decrypted path is
                // only awaited after that.
                decryptProgressWindow.ShowDialog();
                string decryptedFilePath = await decryptProgressWindow.GetDecryptedFileFullNameAsync();
            
            // The type is inferred again from the encrypted local path, not from the decrypted
            // copy.
            switch (FileManager.GetInstance().GetFileType(_downloadedFile.LocalPath))
            {
                case FileType.Video:
                        MediaPlayerWindow video = new MediaPlayerWindow(decryptedFilePath);
                        // The watermark is plain string concatenation, so country code 44 and
                        // mobile 7700 give 447700.
                        video.Watermark = _user.CountryCode+_user.Mobile;
                        video.Show();
                        break;
                case FileType.Image:
                        ImageDisplayWindow image = new ImageDisplayWindow(decryptedFilePath);
                    image.Show();
                        break;
                case FileType.Audio:
                    {
                        // The audio player gets a bundled icon resource as its cover image.
                        string fileCoverPath = "pack://application:,,,/Image/Sound-Music-icon.png";
                          AudioFile audioFile = new AudioFile()
                            {
                                FilePath = decryptedFilePath,
                                CoverPath = fileCoverPath
                            };
                            AudioPlayerWindow audioWin = new AudioPlayerWindow(audioFile, true);
                        audioWin.Show();
                        break;
                    }
                case FileType.Pdf:
                    PdfReader pdf = new PdfReader();
                    pdf.FilePath = decryptedFilePath;
                    pdf.Show();
                        break;
                    // Order files open nothing; the break goes straight on to the cursor reset.
                    case FileType.Order:
                        break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Mouse.OverrideCursor = null;
                }));
                return;
            }
            else
            {
                // File is gone from disk: the row's buttons are hidden and disabled, and the
                // stored download entry is removed too.
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("FileNotFound"));
                PlayBtn.Visibility = Visibility.Hidden;
                PlayBtn.IsEnabled = false;
                DeleteBtn.Visibility = Visibility.Hidden;
                // Deletes by matching Uuid on this control's unit of work, then saves
                // asynchronously.
                _db.DownloadedFileRepository.Delete(file => file.Uuid == _downloadedFile.Uuid);
                await _db.SaveAsync();
            }

        }

        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
                // Only an explicit No cancels; the box offers just Yes and No.
                var messageBoxResult= MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("AreYouSureForDelete"), "",
                    MessageBoxButton.YesNo);
                if(messageBoxResult == MessageBoxResult.No) return;
                string fileAddress = _downloadedFile.LocalPath;
                try
                {
                    // File.Delete does not throw for an absent file, so the record is still
                    // removed; if it throws, for example on a locked file, the catch logs it and
                    // the record stays.
                    File.Delete(fileAddress);
                    MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("FileDeleted"));
                    PlayBtn.Visibility = Visibility.Hidden;
                    DeleteBtn.Visibility = Visibility.Hidden;
                    // Removes the record by its Uuid key through a separate unit of work that is
                    // disposed right after saving.
                    UnitOfWork<QuaviriaDbContext> db = new UnitOfWork<QuaviriaDbContext>();
                    db.DownloadedFileRepository.Delete(_downloadedFile.Uuid);
                    db.Save();
                    db.Dispose();
                }
                catch (Exception exception)
                {
                    Logger.GetInstance().WriteExceptionLog(exception);
                }
        }

        #endregion
    
        #region methods

        /// <summary>
        /// Picks the icon and label per type; Order gets the picture icon but keeps the label from
        /// markup, and any other value changes nothing.
        /// </summary>
        private void SetImageFileAndSetPlayBtnNameBaseOnType(FileType fileType)
        {
            switch (fileType)
            {
                case FileType.Pdf:
                    FileImage.Source = new BitmapImage(new Uri("pack://application:,,,/Image/PdfFile.png"));
                    PlayBtnLabel.Content = "بازکردن فایل";
                    break;
                case FileType.Audio:
                    FileImage.Source =
                        new BitmapImage(new Uri("pack://application:,,,/Image/HeadSet.png"));
                    PlayBtnLabel.Content = "پخش صدا";
                    break;
                case FileType.Image:
                    PlayBtnLabel.Content = "نمایش تصویر";
                    FileImage.Source = new BitmapImage(new Uri("pack://application:,,,/Image/Pictures.png"));
                    break;
                case FileType.Video:
                   FileImage.Source = new BitmapImage(new Uri("pack://application:,,,/Image/VideoCamera.png"));
                    PlayBtnLabel.Content = "پخش فیلم";
                    break;
                case FileType.Order:
                    FileImage.Source = new BitmapImage(new Uri("pack://application:,,,/Image/Pictures.png"));
                    break;
            }
        }

        #endregion

   
    }
}
