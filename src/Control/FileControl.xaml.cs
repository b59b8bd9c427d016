/*
 * Shows one course file as a WPF card and handles downloading, playing, deleting and streaming it.
 * The caller sets CourseFile, Course, CourseClass and IsPayed before the control loads.
 * FileControl_Loaded then sets the button states from the payment flag, the local DownloadedFile
 * record and the file on disk. DownloadBtn_Click saves the file with WebClient under MDFS\<user
 * uuid>\, and DownloadCompleted records the course, class and file through
 * SaveCourseAndClassAndSubClassAndFileToDb. Play and delete handlers find the local file through
 * the cached downloadedFileFromRepo, falling back to the decrypted CourseFile.Path. The fileName
 * field carries the target path from the download start to its completion handler.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Dal.Repositories.DownloadedFile;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using CaldaTec.Struct;
using CaldaTec.View;
using CaldaTec.View.Player;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace CaldaTec.Control
{
    public partial class FileControl
    {
      
        /// <summary>
        /// Server root that every cover, download and online URL is built from by appending "/" and
        /// a relative path.
        /// </summary>
        private readonly string baseUrl = ResourceReader.GetInstance().GetBaseUrl();
        /// <summary>
        /// Key handed to AesEncDec.DecryptString to turn CourseFile.Path and Online_path into
        /// relative server paths.
        /// </summary>
        private string _urlKey = ResourceReader.GetInstance().GetUrlKey();
        /// <summary>
        /// Full local path of the file being downloaded, played or deleted. DownloadBtn_Click sets
        /// it and DownloadCompleted reads it, so only one download per control can be tracked.
        /// </summary>
        private string fileName = "";
        /// <summary>
        /// Logged-in user. Its Uuid names the per-user download folder and filters every
        /// DownloadedFile lookup.
        /// </summary>
        private User _user =ResourceReader.GetInstance().GetUser(false);
        /// <summary>
        /// These public fields must be assigned before Loaded fires; FileControl_Loaded
        /// dereferences CourseFile and CourseClass without null checks.
        /// </summary>
        public CourseClass CourseClass;
        public Course Course;
        public CourseFile CourseFile;
        /// <summary>
        /// Shared unit of work for the lookups and the save in
        /// SaveCourseAndClassAndSubClassAndFileToDb. DeleteBtn_Click opens its own instance
        /// instead.
        /// </summary>
        private readonly IUnitOfWork<QuaviriaDbContext> _db;
        public bool IsPayed;
        public string FileUrl;
        public string SubClassDescription { get; set; }
        public string ClassDescription { get; set; }
        public FileControl(IUnitOfWork<QuaviriaDbContext> db)
        {
            _db = db;
            InitializeComponent();
            // The UI is set up in Loaded rather than here because the public fields are filled in
            // after construction.
            Loaded += FileControl_Loaded;

        }
        /// <summary>
        /// Cached local download record for this user and file. Loaded and PlayBtn_Click set it,
        /// and DeleteBtn_Click reads it to find the local path.
        /// </summary>
        private DownloadedFile downloadedFileFromRepo;
        private async void FileControl_Loaded(object sender, RoutedEventArgs e)
        {
   

         // CourseFile.Type holds the enum's numeric value as text. Non-numeric text makes
         // int.Parse throw before any UI is set.
         FileType fileType = (FileType)int.Parse(CourseFile.Type);
        
        // The label is set here for every type; SetImageFileAndSetPlayBtnNameBaseOnType may set it
        // again below.
        SetPlayBtnContent(fileType);
     
         // Streaming is offered only for paid files that have an online path, and never for PDFs.
         if (!string.IsNullOrWhiteSpace(CourseFile.Online_path) && IsPayed)
         {
             OnlinePlayBtn.Visibility =Visibility.Visible;
 
             if (fileType == FileType.Pdf)
                 OnlinePlayBtn.Visibility =Visibility.Collapsed ;
         }
         // Without a cover, a built-in icon for the file type is used. Otherwise the cover is
         // loaded from baseUrl plus Coverpath.
         if (string.IsNullOrWhiteSpace(CourseFile.Coverpath))
             SetImageFileAndSetPlayBtnNameBaseOnType(fileType);
         else
         {
             
             FileImage.Source = new BitmapImage(new Uri(baseUrl + "/" + CourseFile.Coverpath));

         }
            //در صورتی که متقاضی بوده یا برای فایل تعرفه قرار داده است
            if (IsPayed)
            {
                // Paid path: the lock icon is hidden first, then the code decides whether a local
                // copy already exists.
                LockImage.Visibility = Visibility.Collapsed;

                // اگر فایل در آبجکت ردیابی شده دانلود دی دار بود
                downloadedFileFromRepo = await _db.DownloadedFileRepository
                 .GetAsync(p => p.UserUuid == _user.Uuid && p.FileUuid==CourseFile.Uuid);

                // A record means the file was downloaded before, so the control offers play and
                // delete instead of download or stream.
                if (downloadedFileFromRepo != null)
                {
                    PlayBtn.Visibility = Visibility.Visible;
                        DownloadBtn.Visibility = Visibility.Collapsed;
                    OnlinePlayBtn.Visibility=Visibility.Collapsed;
                    // Title and size set here are overwritten near the end of this method with
                    // CourseFile's own values.
                    FileNameLbl.Content = downloadedFileFromRepo.Title;
                        FileSizeLbl.Content = DisplaySizeOfFile(downloadedFileFromRepo.Size);
                   
                    DeleteBtn.Visibility = Visibility.Visible;
                }
                else
                {
                    // بررسی اینکه فایل در مسیر فایل های دانلود شده موجود هست 
                    if (!string.IsNullOrEmpty(CourseFile.Path))
                    {
                        // No record: the expected file name is the last 36 characters of the
                        // decrypted path. A path shorter than that makes Substring throw.
                        var path =
                            AesEncDec.GetInstance().DecryptString(_urlKey, CourseFile.Path);

                        // A file already on disk without a record, e.g. after the local database
                        // was cleared, gets its records recreated so later plays can find it.
                        if (File.Exists(Directory.GetCurrentDirectory() +
                                             "\\MDFS\\" + _user.Uuid + "\\" + path.Substring(path.Length - 36, 36)))
                        {
                            await SaveCourseAndClassAndSubClassAndFileToDb(Directory.GetCurrentDirectory() +
                                                                           "\\MDFS\\" + _user.Uuid + "\\" +
                                                                           path.Substring(path.Length - 36, 36));
                            PlayBtn.Visibility = Visibility.Visible;
                                OnlinePlayBtn.Visibility=Visibility.Collapsed;
                                LockImage.Visibility = Visibility.Collapsed;
                              DeleteBtn.Visibility = Visibility.Visible;
                            DownloadBtn.Visibility = Visibility.Collapsed;
                        }
                    }

                }

            }
            //در صورتی که متقاضی نبوده
            else
            {
                // IsPayed is always false in this branch, so this always hides the download button
                // and shows the lock.
                IsDownloadable(IsPayed);
            }
            
            // Runs after both branches, so a price of "-3" overrides every earlier button state
            // and forces the locked view.
            if(CourseClass.Price == "-3")
            {
                 PlayBtn.Visibility = Visibility.Collapsed;
                 DownloadBtn.Visibility = Visibility.Collapsed;
                 OnlinePlayBtn.Visibility=Visibility.Collapsed;
                 LockImage.Visibility = Visibility.Visible;

            }
            //تنظیم عنوان
            FileNameLbl.Content = CourseFile.Title;

            //تنظیم اندازه فایل
            FileSizeLbl.Content = DisplaySizeOfFile(CourseFile.Size);

            //تنظیم کند دانلود
            DownloadFileProgressBar.Visibility = Visibility.Collapsed;

        }




        /// <summary>
        /// Starts an asynchronous download into the user's folder. The wait cursor set here is
        /// cleared by DownloadCompleted, or here on the early-return and exception paths.
        /// </summary>
        private void DownloadBtn_Click(object sender, RoutedEventArgs e)
        {

            // تغییر نشانگر ماوس به حالت در حال بارگذاری
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            });

            try
            {

                // ساخت مسیر ذخیره کردن فایل
                var path = Directory.GetCurrentDirectory() +
                           "\\MDFS\\" + _user.Uuid + "\\";
                // CreateDirectory also creates the missing MDFS parent, so a first download works
                // on a clean install.
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                //گرفتن جزییات فایل ها و رمزگشایی آدرس فایل دانلودی
                var filePath = AesEncDec.GetInstance().DecryptString(_urlKey, CourseFile.Path);

                // WebClient raises its completion and progress events on the synchronization
                // context of the thread that called DownloadFileAsync, so the handlers can touch
                // controls directly.
                var wc = new System.Net.WebClient();
                wc.DownloadFileCompleted += DownloadCompleted;
                wc.DownloadProgressChanged += DownloadFileProgress;

                // The handlers are attached before this check; if filePath is null nothing is
                // downloaded and the wait cursor stays set.
                if (filePath != null)
                {

                    string downloadUrl = baseUrl + "/" + filePath;
                    Uri url = new Uri(downloadUrl);

                    // The saved name is the last 36 characters of the decrypted server path,
                    // matching the name FileControl_Loaded and PlayBtn_Click look for.
                    fileName = path + filePath.Substring(filePath.Length - 36, 36);
                    // The first three characters, e.g. "C:\", match the DriveInfo.Name format of a
                    // lettered drive.
                    string driveName = fileName.Substring(0, 3);

                    System.IO.DriveInfo[] drive = System.IO.DriveInfo.GetDrives();
                    // First throws if no drive has that name; the catch below then resets the
                    // cursor and logs.
                    var disk = drive.First(p => p.Name == driveName);

                    // Size is in bytes and is parsed as long, so files above 2 GB are compared too.
                    if (long.Parse(CourseFile.Size) > disk.AvailableFreeSpace)
                    {
                        // Not enough room: the download is abandoned before any UI change, and the
                        // cursor is restored here because DownloadCompleted will not run.
                        MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("NotEnoughSpaceToSave"));
                        Application.Current.Dispatcher.Invoke((Action)delegate
                        {
                            System.Windows.Input.Mouse.OverrideCursor = null;
                        });
                        return;
                    }

                    PlayBtn.Visibility = Visibility.Collapsed;
                    DownloadFileProgressBar.Visibility = Visibility.Visible;

                    // Returns at once. The remaining lines run before any progress arrives, and
                    // the cursor stays waiting until the completion handler.
                    wc.DownloadFileAsync(url, fileName);
                    DownloadProgressPercentageLabel.Visibility = Visibility.Visible;
                    //Disable button akin to download button , not stop download
                    DownloadBtn.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {


                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    System.Windows.Input.Mouse.OverrideCursor = null;
                });

                Logger.GetInstance().WriteExceptionLog(ex);

            }


        }
        /// <summary>
        /// Completion handler for the WebClient download. On error it resets the progress UI;
        /// otherwise it records the file locally and switches the card to its downloaded state.
        /// </summary>
        private async void DownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            DownloadProgressPercentageLabel.Visibility = Visibility.Collapsed;

            DownloadBtn.IsEnabled = true;

            // A failed download leaves the card in its download state and the button re-enabled,
            // so the user can retry.
            if (e.Error != null)
            {
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("DownloadFileFaild"));
                DownloadFileProgressBar.Value = 0;
                DownloadFileProgressBar.Visibility = Visibility.Collapsed;

                Application.Current.Dispatcher.Invoke((Action)delegate
                {
                    System.Windows.Input.Mouse.OverrideCursor = null;
                });

                return;


            }

            try
            {
                // A failure to save the records is only logged. The success message and the
                // downloaded-state buttons still follow.
                await SaveCourseAndClassAndSubClassAndFileToDb(fileName);

            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
            }

            //Show Download Complete Message
            MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("DownloadCompleted"), "", MessageBoxButton.OK,
                MessageBoxImage.Asterisk, MessageBoxResult.OK, MessageBoxOptions.RtlReading);


            // تغییر نشانگر ماوس به حالت در حال بارگذاری
            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                // The wait cursor is set again while the buttons are rearranged and cleared at the
                // end of this handler.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            });

            DownloadFileProgressBar.Visibility = Visibility.Collapsed;

         
            PlayBtn.Visibility = Visibility.Visible;
            DownloadBtn.Visibility = Visibility.Collapsed;
            DeleteBtn.Visibility = Visibility.Visible;
                OnlinePlayBtn.Visibility=Visibility.Collapsed;

            Application.Current.Dispatcher.Invoke((Action)delegate
            {
                System.Windows.Input.Mouse.OverrideCursor = null;
            });

        }

        private void DownloadFileProgress(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {

            // ProgressPercentage runs 0 to 100, matching the progress bar's range as used here.
            DownloadFileProgressBar.Value = e.ProgressPercentage;
            DownloadProgressPercentageLabel.Content = $"در حال دانلود {e.ProgressPercentage} %";
        }

        /// <summary>
        /// Shows the download button and hides the lock when flag is true, and the reverse when
        /// false.
        /// </summary>
        private void IsDownloadable(bool flag)
        {
            if (flag)
            {
                DownloadBtn.Visibility = Visibility.Visible;
                LockImage.Visibility = Visibility.Collapsed;
            }
            else
            {
                DownloadBtn.Visibility = Visibility.Collapsed;
                LockImage.Visibility = Visibility.Visible;
            }


        }



        /// <summary>
        /// Reloads the record on every click, so a record created by a download since Loaded is
        /// picked up.
        /// </summary>
        private async void PlayBtn_Click(object sender, RoutedEventArgs e)
        {
            downloadedFileFromRepo = await _db.DownloadedFileRepository
                .GetAsync(file => file.FileUuid == CourseFile.Uuid && file.UserUuid==_user.Uuid);  

            // Without a record, the code falls back to the name derived from the decrypted path,
            // the same rule FileControl_Loaded uses.
            if (downloadedFileFromRepo == null)
            {
                var path =
                    AesEncDec.GetInstance().DecryptString(_urlKey, CourseFile.Path);

                fileName = Directory.GetCurrentDirectory() + "\\MDFS\\" + _user.Uuid + "\\" +
                                     path.Substring(path.Length - 36, 36);
            }
            else
            {
                fileName = downloadedFileFromRepo.LocalPath;
            }


            if (File.Exists(fileName))
            {

                // Nothing happens unless the user confirms. "No" leaves the cursor and buttons
                // unchanged.
                if (MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("AreYouWantDisplayThisFile"), "",
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                {

                    Application.Current.Dispatcher.Invoke((Action)delegate
                    {
                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    });
                    
                    // ShowDialog blocks until the decrypt window closes; only then is the
                    // decrypted file path requested from it.
                    var decryptProgressWindow = new DecryptProgressWindow(fileName);
                    decryptProgressWindow.ShowDialog();
                    var decrypedFilePath = await decryptProgressWindow.GetDecryptedFileFullNameAsync();
                     
                 
                        // The viewer is chosen from the local file through FileManager, not from
                        // CourseFile.Type.
                        var fileType = FileManager.GetInstance().GetFileType(fileName);

                        switch (fileType)
                        {
                            case FileType.Video:
                                // The video window is given the user's country code and mobile
                                // number joined together as its watermark.
                                var mediaWindow = new MediaPlayerWindow(decrypedFilePath) {
                                    Watermark = $"{_user.CountryCode+_user.Mobile}"
                                };
                                mediaWindow.Show();
                                break;
                            case FileType.Image:
                                var imageWindow = new ImageDisplayWindow(decrypedFilePath);
                                imageWindow.Show();
                                break;
                            case FileType.Audio:
                                string fileCoverPath;
                                // Audio uses the server cover when one exists, else a built-in
                                // icon.
                                if (!string.IsNullOrEmpty(CourseFile.Coverpath))
                                    fileCoverPath = baseUrl + "/" + CourseFile.Coverpath;
                                else
                                    fileCoverPath = "pack://application:,,,/Image/Sound-Music-icon.png";

                                AudioFile audioFile = new AudioFile() { FilePath = decrypedFilePath, CoverPath = fileCoverPath };
                                var playerView = new AudioPlayerWindow(audioFile, true);
                                playerView.Show();
                                break;
                            case FileType.Pdf:
                                var pdfView = new PdfReader() { FilePath = decrypedFilePath };
                                pdfView.Show();
                                break;
                            case FileType.Order:
                                break;
                            default:
                                // A type outside the enum throws here, before the cursor reset
                                // below.
                                throw new ArgumentOutOfRangeException();
                        }

                        Application.Current.Dispatcher.Invoke((Action)delegate
                        {
                            System.Windows.Input.Mouse.OverrideCursor = null;
                        });

                    

                }

            }
            else
            {

                // The expected file is gone, so the card returns to the download state and the
                // stored record is removed.
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("FileNotFound"));
                PlayBtn.Visibility = Visibility.Collapsed;
                PlayBtn.IsEnabled = false;
                DownloadBtn.Visibility = Visibility.Visible;
                DownloadBtn.IsEnabled = true;
                DeleteBtn.Visibility = Visibility.Collapsed;

                var fileType = (FileType)int.Parse(CourseFile.Type);

                // Streaming is offered again for any type except PDF, the same rule
                // FileControl_Loaded applies.
                if (fileType != FileType.Pdf)
                {
                    OnlinePlayBtn.Visibility = Visibility.Visible;

                }

                // Deletes the record cached by the lookup at the top of this method.
                _db.DownloadedFileRepository.Delete(downloadedFileFromRepo);
                _db.Save();
            }

        }

        /// <summary>
        /// Takes a size in bytes and truncates with integer division at each step. For example,
        /// 1,572,864 gives "1 مگابایت", 1,073,741,824 gives "1 گیگابایت" and 1,023 gives "0 کیلو
        /// بایت". Input that does not parse as a number is returned unchanged.
        /// </summary>
        public static string DisplaySizeOfFile(string size)
        {
            try
            {
                // Bytes are parsed as long; text that does not parse reaches the catch and comes
                // back unchanged.
                long sizeInBytes = long.Parse(size);

                //Show Save mode By Mb
                if (sizeInBytes >= 1048576)
                {
                    long roundedSize = sizeInBytes / 1048576;

                    //Show Save mode By gb
                    if (roundedSize >= 1024)
                    {
                        // Second integer division, from megabytes to gigabytes; e.g. 3,221,225,472
                        // bytes gives 3072 MB, then 3.
                        roundedSize = roundedSize / 1024;
                        return $"{roundedSize} گیگابایت ";

                    }

                    return $"{roundedSize} مگابایت";
                }

                return $"{sizeInBytes / 1024} کیلو بایت ";

            }
            catch (Exception)
            {

                return size;
            }

        }

        /// <summary>
        /// Deletes the local copy after confirmation, removes its record and restores the download
        /// state.
        /// </summary>
        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            var buttonPressed = MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("AreYouSureForDelete"), "", MessageBoxButton.YesNo);
            if (buttonPressed == MessageBoxResult.No)
            {
                return;
            }



            // Uses the record cached by Loaded or PlayBtn_Click; if none is cached, the name is
            // rebuilt from the decrypted path.
            if (downloadedFileFromRepo == null)
            {
                var path =
                    AesEncDec.GetInstance().DecryptString(_urlKey, CourseFile.Path);

                fileName = Directory.GetCurrentDirectory() + "\\MDFS\\" + _user.Uuid + "\\" +
                                     path.Substring(path.Length - 36, 36);
            }
            else
            {
                fileName = downloadedFileFromRepo.LocalPath;
            }

            try
            {
                // File.Delete does not throw when the file is simply absent, so the record is
                // still removed in that case.
                File.Delete(fileName);
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("FileDeleted"));
                DownloadBtn.Visibility = Visibility.Visible;
                PlayBtn.Visibility = Visibility.Collapsed;
                DeleteBtn.Visibility = Visibility.Collapsed;

                // A separate unit of work, disposed right after saving, removes every record
                // matching this user and file.
                var db = new UnitOfWork<QuaviriaDbContext>();

                db.DownloadedFileRepository.Delete(
                    file => file.UserUuid == _user.Uuid && file.FileUuid == CourseFile.Uuid);
                db.Save();
                db.Dispose();

                // Streaming is re-offered based on the type detected from the deleted path, not on
                // CourseFile.Type.
                var fileType = FileManager.GetInstance().GetFileType(fileName);
                if (fileType != FileType.Pdf)
                {
                    OnlinePlayBtn.Visibility = Visibility.Visible;

                }
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
            }


        }

        /// <summary>
        /// Stores the course, its class or subclass and the downloaded file so the file can be
        /// found offline. Every change is committed together by SaveAsync at the end.
        /// </summary>
        private async System.Threading.Tasks.Task SaveCourseAndClassAndSubClassAndFileToDb(string fileLocalPath)
        {

            //نقش متقاضی را کاربر می گیرد
            Course.UserUuid = _user.Uuid;
           
            // The course is reassigned to the current user before it is stored.
            _db.CourseRepository.Update(Course);


            // Type "3" stores a parent class built from ParentUuid and ParentTitle with
            // HasSubClass set, a subclass from CourseClass itself, and a file record linked by
            // SubClassUuid.
            if (CourseClass.Type == "3")
            {
                //کلاس والد
                var @class = new Class()
                {
                    Uuid = CourseClass.ParentUuid,
                    Title = CourseClass.ParentTitle,
                    CourseUuid = Course.Uuid,
                    HasSubClass = true,
                    UserUuid = _user.Uuid,
                    Description = ClassDescription
                };


                //سابکلاس
                var subClass = new SubClass()
                {
                    Uuid = CourseClass.Uuid,
                    Title = CourseClass.Title,
                    ClassUuid = @class.Uuid,
                    UserUuid = _user.Uuid,
                    Description = SubClassDescription
                };

                // Each record gets a fresh Uuid. Lookups elsewhere match on UserUuid and FileUuid,
                // so this Uuid is never searched.
                var downloadedFile = new DownloadedFile()
                {
                    LocalPath = fileLocalPath,
                    Size = CourseFile.Size,
                    Time = CourseFile.Time,
                    Title = CourseFile.Title,
                    Uuid = Guid.NewGuid().ToString(),
                    UserUuid = _user.Uuid,
                    SubClassUuid = subClass.Uuid,
                    FileUuid=CourseFile.Uuid

                };


                _db.ClassRepository.Update(@class);
                _db.SubClassRepository.Update(subClass);
                _db.DownloadedFileRepository.Update(downloadedFile);

            }
            else if (CourseClass.Type == "2")
            {
                // Type "2" stores CourseClass as a class without subclasses, with its description
                // taken from SubClassDescription. The file record links to it by ClassUuid.
                var @class = new Class()
                {
                    Uuid = CourseClass.Uuid,
                    Title = CourseClass.Title,
                    CourseUuid = Course.Uuid,
                    UserUuid = _user.Uuid,
                    HasSubClass = false,
                    Description = SubClassDescription
                };


                var downloadedFile = new DownloadedFile()
                {
                    LocalPath = fileLocalPath,
                    Size = CourseFile.Size,
                    Time = CourseFile.Time,
                    Title = CourseFile.Title,
                    Uuid = Guid.NewGuid().ToString(),
                    UserUuid = _user.Uuid,
                    ClassUuid = @class.Uuid,
                    FileUuid=CourseFile.Uuid
                };


                _db.ClassRepository.Update(@class);
                _db.DownloadedFileRepository.Update(downloadedFile);
            }

            // For any type other than "2" or "3", only the course update is saved, so no
            // DownloadedFile record is created.
            await _db.SaveAsync();

        }

        /// <summary>
        /// Called only when the file has no cover. It picks a built-in icon and sets the play
        /// label; Order gets an icon but keeps its label.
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
                    FileImage.Source = new BitmapImage(new Uri("pack://application:,,,/Image/HeadSet.png"));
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
        /// <summary>
        /// Sets the play label only, with no image. Order and unlisted values leave the label
        /// unchanged.
        /// </summary>
        private void SetPlayBtnContent(FileType fileType)
        {

            switch (fileType)
            {
                case FileType.Pdf:
                    PlayBtnLabel.Content = "بازکردن فایل";
                    break;
                case FileType.Audio:
                    PlayBtnLabel.Content = "پخش صدا";
                    break;
                case FileType.Image:
                    PlayBtnLabel.Content = "نمایش تصویر";
                    break;
                case FileType.Video:
                    PlayBtnLabel.Content = "پخش فیلم";
                    break;
                case FileType.Order:
                    break;
            }



        }

        /// <summary>
        /// Streams the file from the server instead of a local copy. The type comes from
        /// CourseFile.Type, and each viewer receives a URL.
        /// </summary>
        private void OnlinePlayBtn_OnClick(object sender, RoutedEventArgs e)
        {

            var fileType = (FileType)int.Parse(CourseFile.Type);
            // Online_path is decrypted with the same key as the download path and appended to
            // baseUrl.
            var filePath = AesEncDec.GetInstance().DecryptString(_urlKey, CourseFile.Online_path);

            var fileFullPath = this.baseUrl + "/" + filePath;

            switch (fileType)
            {
                case FileType.Video:
                    var mediaWindow = new MediaPlayerWindow(fileFullPath) {
                        Watermark = $"{_user.CountryCode+_user.Mobile}" 
                    };
                    mediaWindow.Show();

                    break;
                case FileType.Image:
                    var imageWindow = new ImageDisplayWindow(fileFullPath);
                    imageWindow.Show();
                    break;
                case FileType.Audio:
                    string fileCoverPath;
                    if (!string.IsNullOrEmpty(CourseFile.Coverpath))
                        fileCoverPath = baseUrl + "/" + CourseFile.Coverpath;
                    else
                        fileCoverPath = "pack://application:,,,/Image/Sound-Music-icon.png";

                    AudioFile audioFile = new AudioFile() { FilePath = fileFullPath, CoverPath = fileCoverPath };
                    var playerView = new AudioPlayerWindow(audioFile, true);
                    playerView.Show();

                    break;
                case FileType.Pdf:
                    var pdfView = new PdfReader() { FilePath = fileFullPath };
                    pdfView.Show();
                    break;
                case FileType.Order:
                    break;
                default:
                    // A type value outside the enum throws here, as in PlayBtn_Click.
                    throw new ArgumentOutOfRangeException();
            }


        }
    }





}
