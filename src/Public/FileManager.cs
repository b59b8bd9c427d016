/*
 * Handles the application's local files. It runs a given file through AesEncDec's counter-mode
 * transform into a uniquely named temp file and records the paths it creates, so DeleteTempFiles
 * later removes only those. It also serializes OfflineData to XML, turns HTML into plain text or a
 * WPF FlowDocument, stores and retrieves a profile image under OfflineImgs\Profile below the
 * current directory, and maps file extensions to FileType values. One lazily created instance
 * holds the shared state: the file key read at construction, the recorded temp paths, and the
 * cancellation source of the latest async call.
 */
using HTMLConverter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Serialization;
using CaldaTec.Model.ModelClass;
using CaldaTec.Struct;

namespace CaldaTec.Public
{
    public sealed class FileManager
    {
        #region Fields

        private static FileManager _instance;
        /// <summary>
        /// Replaced by each CreateTempFileAsync call; cancelling it only stops a transform that has
        /// not yet started.
        /// </summary>
        public CancellationTokenSource tokenSource = null;
        /// <summary>
        /// Read once, when the singleton is constructed; its UTF-8 bytes are the AES key for the
        /// counter-mode transform, so they must be 16, 24 or 32 bytes long.
        /// </summary>
        private String fileKey = ResourceReader.GetInstance().GetFileKey();
        /// <summary>
        /// The temp files this class created, the only ones DeleteTempFiles removes.
        /// </summary>
        private readonly List<string> tempFiles = new List<string>();

        #endregion Fields

        #region Constructors

        private FileManager()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Creates the instance on the first call, which is also when fileKey is read, and returns
        /// that same object afterwards.
        /// </summary>
        public static FileManager GetInstance()
        {
            if (_instance == null)
                _instance = new FileManager();
            return _instance;
        }

        /// <summary>
        /// Create Tempfile from given file path
        /// </summary>
        /// <param name="EncryptedFileName"> File Path for Encryption</param>
        /// <returns></returns>
        public string CreateTempFile(string EncryptedFileName)
        {
            // Writes the counter-mode transform of EncryptedFileName into a new temp file and
            // returns that file's path, or logs any failure and returns null.
            try
            {
                byte[] key = Encoding.UTF8.GetBytes(fileKey);
                byte[] iv = Encoding.UTF8.GetBytes("0000000000000000");
                string ext = System.IO.Path.GetExtension(EncryptedFileName);
                // GetTempFileName creates an empty, uniquely named file in the temp folder, and
                // only its base name is reused. Example: tmp1A2B.tmp and a source named clip.mp4
                // give destFile tmp1A2B.mp4 in the same folder, keeping the extension that
                // GetFileType reads.
                string fileName = System.IO.Path.GetTempFileName();
                string tmpPath = System.IO.Path.GetTempPath();
                string tempFile = System.IO.Path.GetFileNameWithoutExtension(fileName);
                // GetTempPath ends with a directory separator, so plain concatenation forms the
                // full path.
                string destFile = tmpPath + tempFile + ext;
                FileInfo fileInfo = new FileInfo(fileName);
                fileInfo.Attributes = FileAttributes.Temporary;
                // Both paths are recorded before the transform runs, so DeleteTempFiles can remove
                // them even when the transform below fails.
                tempFiles.AddRange(new[] { fileName, destFile });

                // AesCtrTransform closes both file streams when it finishes. A missing source
                // makes File.Open throw before the destination is opened, and the catch returns
                // null.
                AesEncDec.GetInstance().AesCtrTransform(key, iv, File.Open(EncryptedFileName, FileMode.Open),
                    (File.Open(destFile, FileMode.Create, FileAccess.Write, FileShare.Read)));
                return destFile;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Same steps as CreateTempFile, but the transform runs on a task so the caller can await
        /// it without blocking.
        /// </summary>
        public async Task<String> CreateTempFileAsync(String EncryptedFileName)
        {
            try
            {
                byte[] key = Encoding.UTF8.GetBytes(fileKey);
                byte[] iv = Encoding.UTF8.GetBytes("0000000000000000");
                string ext = System.IO.Path.GetExtension(EncryptedFileName);
                string fileName = System.IO.Path.GetTempFileName();
                string tmpPath = System.IO.Path.GetTempPath();
                string tempFile = System.IO.Path.GetFileNameWithoutExtension(fileName);
                string destFile = tmpPath + tempFile + ext;
                FileInfo fileInfo = new FileInfo(fileName);
                fileInfo.Attributes = FileAttributes.Temporary;
                tempFiles.AddRange(new[] { fileName, destFile });
                // Each call gets a fresh source, so only the most recent call can be cancelled
                // through tokenSource.
                tokenSource = new CancellationTokenSource();
                CancellationToken token = tokenSource.Token;

                // The token is checked only before the task starts; once running, the transform
                // does not watch it. Cancelling first makes the await throw, and the catch logs
                // that and returns null. HideScheduler makes code inside the task see the default
                // scheduler as current.
                await Task.Factory.StartNew(() =>
                {
                    AesEncDec.GetInstance().AesCtrTransform(key, iv, File.Open(EncryptedFileName, FileMode.Open),
(File.Open(destFile, FileMode.Create, FileAccess.Write, FileShare.Read)));
                }, token, TaskCreationOptions.HideScheduler, TaskScheduler.Current);

                return destFile;
            }
            catch(Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Write Offline Data into xml file
        /// </summary>
        /// <param name="Data">Data Model intened for Writing into xml file</param>
        /// <param name="Path">xml file path</param>
        /// <returns></returns>
        public bool WriteXml(OfflineData Data, string Path)
        {
            // File.Create replaces any existing file. Serialization and I/O errors are not caught
            // and reach the caller, so true is returned only after writing has completed.
            XmlSerializer SerializerObj = new XmlSerializer(typeof(OfflineData));

            // Writing the xml file
            using (FileStream WriteFileStream = File.Create(Path))
            {
                SerializerObj.Serialize(WriteFileStream, Data);
            }
            return true;
        }

        /// <summary>
        /// Read XML file
        /// </summary>
        /// <param name="FileName">FileName intended for reading from xml file</param>
        public void ReadXml(string FileName)
        {
            XmlTextReader reader = null;

            try
            {
                reader = new XmlTextReader(FileName);
                reader.WhitespaceHandling = WhitespaceHandling.None;
                // Whitespace-only nodes are skipped, and a null XmlResolver stops the reader from
                // fetching external DTDs or entities the file refers to.
                reader.XmlResolver = null;
                while (reader.Read())
                {
                    string location;
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            location = reader.Name;
                            break;

                        case XmlNodeType.Text:
                            location = reader.Value;
                            break;

                        case XmlNodeType.CDATA:
                            location = string.Format("<![CDATA[{0}]]>", reader.Value);
                            break;

                        case XmlNodeType.ProcessingInstruction:
                            location = string.Format("<?{0} {1}?>", reader.Name, reader.Value);
                            break;

                        case XmlNodeType.Comment:
                            location = string.Format("<!--{0}-->", reader.Value);
                            break;

                        case XmlNodeType.XmlDeclaration:
                            location = "<?xml version='1.0'?>";
                            break;

                        case XmlNodeType.Document:
                            break;

                        case XmlNodeType.DocumentType:
                            location = string.Format("<!DOCTYPE {0} [{1}]", reader.Name, reader.Value);
                            break;

                        case XmlNodeType.EntityReference:
                            location = reader.Name;
                            break;

                        case XmlNodeType.EndElement:
                            location = reader.Name;
                            break;
                    }
                }
            }
            catch
            {
                reader.Close();
                throw;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Converts HTML to plain text in a fixed order. Whitespace is collapsed first, so the line
        /// breaks added later before br and p tags survive. Head and script blocks are then
        /// dropped, entities decoded, and every remaining tag stripped. Example: "&lt;p
        /// class=x&gt;Hi&amp;nbsp;there&lt;/p&gt;" becomes a newline followed by "Hi there".
        /// </summary>
        public string HtmlTextToNormalText(string HtmlText)
        {
            HtmlText = HtmlText.Replace("\n", " ");
            HtmlText = HtmlText.Replace("\t", " ");

            // Remove extra whitespace
            HtmlText = Regex.Replace(HtmlText, @"\s+", " ");

            // Remove <head></head>
            HtmlText = Regex.Replace(HtmlText, "<head.*?</head>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            // Remove all <script></script>
            HtmlText = Regex.Replace(HtmlText, "<script.*?</script>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            StringBuilder sb = new StringBuilder(HtmlText);

            // these are the most common chars I've found, add your own
            // here's the official list: http://www.w3schools.com/tags/ref_entities.asp
            string[] SpecialChars = { "&nbsp;", "&amp;", "&quot;", "&lt;", "&gt;", "&reg;", "&copy;", "&bull;", "&trade;", "&#39;", "&laquo;", "&raquo;", "&zwnj;" };
            // Paired by index with SpecialChars, so both arrays must keep the same length and
            // order; the last three entities all map to a space.
            string[] normalChars = { " ", "&", "\"", "<", ">", "®", "©", "•", "™", "'", " ", " ", " " };

            for (int i = 0; i < SpecialChars.Length; i++)
            {
                sb.Replace(SpecialChars[i], normalChars[i]);
            }
            // '<br' to other html tags
            sb.Replace("<br>", "\n<br>");
            // Only "<br>", "<br " and "<p " get a newline before them; a bare "<p>" with no
            // attributes does not.
            sb.Replace("<br ", "\n<br ");
            sb.Replace("<p ", "\n<p ");

            // Remove any other HTML tags.
            return Regex.Replace(sb.ToString(), "<[^>]*>", "");
        }

        /// <summary>
        /// Returns null when the XAML parses to something other than a FlowDocument; invalid XAML
        /// throws from XamlReader.Parse.
        /// </summary>
        public FlowDocument ConvertHtmlToXml(String htmlContent)
        {
            String xamlString = HtmlToXamlConverter.ConvertHtmlToXaml(htmlContent, true);

            return XamlReader.Parse(xamlString) as FlowDocument;
        }

        /// <summary>
        /// Save the Profile image to // Offline Imgs/Profile folder
        /// </summary>
        /// <param name="FilePath">Profile Image Path</param>
        /// <returns> true - Success, False - Failure</returns>
        public bool SaveImageFile(string FilePath)
        {
            // Copies the image into OfflineImgs\Profile below the current working directory,
            // creating the folder on first use and overwriting a file with the same name; any
            // failure is logged and gives false.
            try
            {
                string fileName = System.IO.Path.GetFileName(FilePath);
                // Built from the current working directory, so GetProfileImage finds the file only
                // when it runs with the same current directory.
                string currentDir = String.Format(@"{0}\OfflineImgs\Profile", System.IO.Directory.GetCurrentDirectory());

                if (!System.IO.Directory.Exists(currentDir))
                    System.IO.Directory.CreateDirectory(currentDir);

                string dest = System.IO.Path.Combine(currentDir, fileName);
                System.IO.File.Copy(FilePath, dest, true);

                return true;
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Fetch the Latest Profile Image from current directory
        /// </summary>
        /// <returns></returns>
        public BitmapImage GetProfileImage()
        {
            try
            {
                String currentDir = String.Format(@"{0}\OfflineImgs\Profile", System.IO.Directory.GetCurrentDirectory());
                if (!System.IO.Directory.Exists(currentDir))
                    return null;

                DirectoryInfo info = new DirectoryInfo(currentDir);
                // The file with the latest creation time wins, and any file in the folder is a
                // candidate; an empty folder gives null.
                FileInfo file = info.GetFiles().OrderByDescending(f => f.CreationTime).FirstOrDefault();

                if (file == null)
                    return null;

                return new BitmapImage(new Uri(file.FullName));
            }
            catch (Exception ex)
            {
                Logger.GetInstance().WriteExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Delete All creatd Temp files
        /// </summary>
        public void DeleteTempFiles()
        {
            // Deletes only files in the temp folder whose names start with tmp and whose full path
            // this instance recorded. A file that cannot be deleted, such as one still open, is
            // skipped without notice, and tempFiles keeps all its paths.
            string tmpPath = Path.GetTempPath();
            DirectoryInfo dir = new DirectoryInfo(tmpPath);
            FileInfo[] fileInfo = dir.GetFiles("tmp*").Where(f => tempFiles.Contains(f.FullName)).ToArray();
            foreach (var item in fileInfo)
            {
                try
                {
                    item.Delete();
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Get Type of File to open
        /// </summary>
        /// <param name="fileName"> File Name to Open</param>
        /// <returns></returns>
        public FileType GetFileType(String fileName)
        {
            // Matching is case-insensitive through ToLower and runs in the order PDF, image,
            // audio, video; any other extension, including none, falls through to FileType.Order.
            // Example: Clip.MP4 gives ".mp4" and returns FileType.Video.
            string ext = System.IO.Path.GetExtension(fileName);

            var images = new List<string> { ".jpg", ".png", ".jpeg" };
            var videos = new List<string> { ".mpg", ".mpeg", ".avi", ".mp4",".mkv",".wmv",".mpv",".3gp"};
            var audios = new List<string> { ".mp3", ".wma", ".wav" };

            if(ext.ToLower() == ".pdf")
            {
                return FileType.Pdf;
            }
            foreach (var image in images)
            {
                if (ext.ToLower() == image)
                {
                    return FileType.Image;
                }
            }
            foreach (string audio in audios)
            {
                if (ext.ToLower() == audio)
                {
                    return FileType.Audio;
                }
            }

            foreach (string video in videos)
            {
                if (ext.ToLower() == video)
                {
                    return FileType.Video;
                }
            }

            return FileType.Order;
        }

        #endregion Methods
    }
}
