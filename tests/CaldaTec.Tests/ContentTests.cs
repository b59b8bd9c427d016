using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using CaldaTec.Logic;
using CaldaTec.Model.DbModels;
using CaldaTec.Model.ModelClass;
using CaldaTec.Public;
using CaldaTec.Struct;
using HTMLConverter;
using Xunit;

namespace CaldaTec.Tests
{
    /// <summary>
    /// Downloading and opening a file, messages, contact us and the home page's slides, against the
    /// API stand-in.
    /// </summary>
    public class ContentTests
    {
        /// <summary>
        /// Each test instance signs in a new account.
        /// </summary>
        private readonly ApiUser _user = Api.SignIn();
        private string _message = "";

        [Fact]
        public async Task AFileIsDownloadedRecordedAndDecryptedToItsOriginalBytes()
        {
            // Points LocalDatabase at a new file before the Opens below, so rows left by other
            // tests don't match the lookup.
            LocalDatabase.UseNewFile();
            var information = new ClassInformation();
            var files = new List<CourseFile>();
            var classes = new List<CourseClass>();
            // course-csharp is free, so its file's path is filled without a purchase, and the
            // class has exactly one file.
            Assert.True(BusinessLogic.GetInstance().GetSingleCourse(_user.Uuid, _user.Api_token, "class-csharp-1", ref information, ref _message, ref files, ref classes));
            var courseFile = Assert.Single(files);

            // FileControl.DownloadBtn_Click: the path decrypted with the UrlKey, the copy named by its last 36 characters.
            var path = AesEncDec.GetInstance().DecryptString(ResourceReader.GetInstance().GetUrlKey(), courseFile.Path);
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "caldatec-tests", "MDFS", _user.Uuid)).FullName;
            // Substring throws if the decrypted path is shorter than 36 characters.
            var localPath = Path.Combine(folder, path.Substring(path.Length - 36, 36));
#pragma warning disable SYSLIB0014
            using (var client = new System.Net.WebClient())
                client.DownloadFile(ResourceReader.GetInstance().GetBaseUrl() + "/" + path, localPath);
#pragma warning restore SYSLIB0014

            // FileControl.SaveCourseAndClassAndSubClassAndFileToDb for a class of type "2".
            using (var db = LocalDatabase.Open())
            {
                // Update is used for new rows here, as the program does. The rows tie the file to
                // its class and the class to its course for this user.
                db.CourseRepository.Update(new Course { Uuid = "course-csharp", Title = "C#", UserUuid = _user.Uuid });
                db.ClassRepository.Update(new Class { Uuid = "class-csharp-1", Title = information.Title, CourseUuid = "course-csharp", UserUuid = _user.Uuid });
                db.DownloadedFileRepository.Update(new DownloadedFile
                {
                    LocalPath = localPath, Size = courseFile.Size, Time = courseFile.Time, Title = courseFile.Title, Uuid = Guid.NewGuid().ToString(),
                    UserUuid = _user.Uuid, ClassUuid = "class-csharp-1", FileUuid = courseFile.Uuid
                });
                Assert.True(await db.SaveAsync());
            }
            // A second Open reads the row back, which shows it was saved and is not just held by
            // the first context.
            using (var db = LocalDatabase.Open())
                Assert.Equal(localPath, (await db.DownloadedFileRepository.GetAsync(p => p.UserUuid == _user.Uuid && p.FileUuid == courseFile.Uuid)).LocalPath);

            var original = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "media", "lesson.mp4"));
            // The downloaded copy differs from the original, so the file stays encrypted on disk.
            // CreateTempFileAsync decrypts it into a temp file and returns that file's path.
            Assert.NotEqual(original, File.ReadAllBytes(localPath));
            var opened = await FileManager.GetInstance().CreateTempFileAsync(localPath);
            Assert.Equal(original, File.ReadAllBytes(opened));
            Assert.Equal(FileType.Video, FileManager.GetInstance().GetFileType(opened));
            // The type comes from the extension with case ignored, so "notes.PDF" counts as a PDF.
            Assert.Equal(FileType.Pdf, FileManager.GetInstance().GetFileType("notes.PDF"));
            Assert.Equal(FileType.Order, FileManager.GetInstance().GetFileType("notes.txt"));
            Assert.Equal(FileType.Video, FileManager.GetInstance().GetFileType("lesson.wmv"));

            // On exit only the program's own temp files go; another program's stay.
            var othersTempFile = Path.Combine(Path.GetTempPath(), "tmp-caldatec-tests-other.txt");
            File.WriteAllText(othersTempFile, "another program's");
            // The decrypted temp file is removed, while a file written by the test itself survives
            // and is then deleted by hand.
            FileManager.GetInstance().DeleteTempFiles();
            Assert.False(File.Exists(opened));
            Assert.True(File.Exists(othersTempFile));
            File.Delete(othersTempFile);
        }

        [Fact]
        public void FilesEncryptedByTheProgramAreDecryptedBackWholeAndInParallelChunks()
        {
            var original = new byte[1000];
            // The fixed seed 7 gives the same 1000 bytes on every run.
            new Random(7).NextBytes(original);
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "caldatec-tests", Guid.NewGuid().ToString())).FullName;
            var source = Path.Combine(folder, "notes.pdf");
            File.WriteAllBytes(source, original);

            var encrypted = Path.Combine(folder, "notes.enc");
            // The file round trip: encrypt to one path, decrypt to another, then compare the
            // bytes.
            Assert.True(AesEncDec.GetInstance().EcryptFile(source, ref encrypted));
            var decrypted = Path.Combine(folder, "notes.dec");
            Assert.True(AesEncDec.GetInstance().DecryptFile(encrypted, ref decrypted));
            Assert.Equal(original, File.ReadAllBytes(decrypted));

            var counterMode = new MemoryStream();
            // The key and the counter are each 16 UTF-8 bytes, which matches AES-128 and its
            // 16-byte block.
            AesEncDec.GetInstance().AesCtrTransform(System.Text.Encoding.UTF8.GetBytes("YOUR_AES_KEY_16B"),
                System.Text.Encoding.UTF8.GetBytes("0000000000000000"), new MemoryStream(original), counterMode);
            var readable = new MemoryStream();
            // The parallel chunked reader turns the counter-mode output back into the original
            // bytes, so it undoes this same key and counter.
            AesEncDec.GetInstance().CreateReadableFileParallel(new MemoryStream(counterMode.ToArray()), readable);
            Assert.Equal(original, readable.ToArray());
        }

        [Fact]
        public void MessagesAreListed()
        {
            var messages = new List<Message>();
            Assert.True(BusinessLogic.GetInstance().GetUserMessages(_user.Uuid, _user.Api_token, ref _message, ref messages));
            // Messages come back in server order. An unknown token makes the call fail.
            Assert.Equal(new[] { "خوش آمدید", "دوره جدید" }, messages.Select(m => m.Title));
            Assert.False(BusinessLogic.GetInstance().GetUserMessages(_user.Uuid, "expired-token", ref _message, ref messages));
        }

        [Fact]
        public void ContactUsGivesTheAboutTextAsPlainTextAndAsFlowDocumentXaml()
        {
            var detail = new ContactUsDetail();
            // The about text needs no user or token.
            Assert.True(ServiceConfig.GetInstance().GetAboutUsDetail(ref detail));
            Assert.Equal(("caldatec", "support@academy.example"), (detail.Instagram, detail.Email));

            var text = FileManager.GetInstance().HtmlTextToNormalText(detail.AboutUs);
            Assert.DoesNotContain("<", text);
            // Tags are stripped, and the ampersand shows as a plain character.
            Assert.Contains("پشتیبانی & مشاوره", text);

            // The true argument asks for a whole FlowDocument root rather than a Section.
            var xaml = XElement.Parse(HtmlToXamlConverter.ConvertHtmlToXaml(detail.AboutUs, true));
            XNamespace ns = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
            Assert.Equal(ns + "FlowDocument", xaml.Name);
            // The HTML's structure carries over: two paragraphs, one bold run, one italic run and
            // one line break.
            Assert.Equal(2, xaml.Elements(ns + "Paragraph").Count());
            Assert.Equal("آموزش آنلاین", xaml.Descendants(ns + "Bold").Single().Value);
            Assert.Equal("در برنامه", xaml.Descendants(ns + "Italic").Single().Value);
            Assert.Single(xaml.Descendants(ns + "LineBreak"));
            Assert.Contains("پشتیبانی & مشاوره", xaml.Value);
        }

        [Fact]
        public void TheHomePageGetsItsBannersSlidesAndSpecialOffers()
        {
            var banners = new List<Slider>();
            Assert.True(BusinessLogic.GetInstance().GetBannerList(ref banners));
            // The first banner points at a category by uuid, with its cover and background colour.
            Assert.Equal(("category", "cat-programming", "media/cover-green.png", "#FFFFFF"),
                (banners[0].Target, banners[0].Action_Uuid, banners[0].File.Cover, banners[0].Color.Background));

            var slides = new List<Slider>();
            Assert.True(BusinessLogic.GetInstance().GetSliderList(ref slides));
            // The second slide carries a file of type "1" with a path.
            Assert.Equal(("4", "1", "media/lesson.mp4"), (slides[1].Action_Type, slides[1].File.Type, slides[1].File.Path));

            var offers = new List<SpecialOfferDetail>();
            Assert.True(BusinessLogic.GetInstance().GetSpecialOffer(ref offers));
            // Special offers expose their action uuid, cover path and background colour as flat
            // fields.
            Assert.Equal(("course-english", "media/cover-blue.png", "#FFF8E1"), (offers[0].ActionUuid, offers[0].CoverPath, offers[0].BackGroundColor));
        }
    }
}
