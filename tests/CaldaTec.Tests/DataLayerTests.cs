/*
 * Drives the local database's repositories as the windows do. The constructor points LocalDatabase
 * at a new SQLite file, so each test starts without the rows of the others. Each step opens its
 * own LocalDatabase, changes repositories and saves, and a later Open reads the result back, so
 * assertions see only what was saved. SignIn, StartLookup and RecordDownloads copy the window code
 * named in their comments.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaTec.Events;
using CaldaTec.EventsHandlers;
using CaldaTec.Model.DbModels;
using Xunit;

namespace CaldaTec.Tests
{
    /// <summary>
    /// The local database as the windows use it, each test on a new SQLite file.
    /// </summary>
    public class DataLayerTests
    {
        /// <summary>
        /// The same uuid "user-1" is reused across tests; this works because each test has its own
        /// file.
        /// </summary>
        private static readonly User Signed = new User { Uuid = "user-1", FirstName = "Sara", LastName = "Karimi", Wallet = "20000", IsLoggedIn = true };

        public DataLayerTests()
        {
            // xUnit runs the constructor before each test, so every test gets a new file.
            LocalDatabase.UseNewFile();
        }

        /// <summary>UserAccessVerifyCodeWindow: insert or update by uuid, then save.</summary>
        private static void SignIn(User user)
        {
            using (var db = LocalDatabase.Open())
            {
                // Inserts when no row has this uuid and updates otherwise, so signing in twice
                // keeps one row.
                if (db.UserRepository.GetByUuid(user.Uuid) == null) db.UserRepository.Insert(user);
                else db.UserRepository.Update(user);
                Assert.True(db.Save());
            }
        }

        /// <summary>App's start: the signed-in user, or null for the sign-in window.</summary>
        private static User StartLookup()
        {
            // Returns null when no user is logged in, which sends the app to the sign-in window.
            using (var db = LocalDatabase.Open()) return db.UserRepository.Get(p => p.IsLoggedIn);
        }

        [Fact]
        public void SignInStoresTheUserAndSigningInAgainKeepsOneRow()
        {
            SignIn(Signed);
            Assert.Equal("Sara", StartLookup().FirstName);

            SignIn(new User { Uuid = "user-1", FirstName = "Sara", LastName = "Karimi", Wallet = "35000", IsLoggedIn = true });
            using (var db = LocalDatabase.Open())
                Assert.Equal("35000", db.UserRepository.GetAll().Single().Wallet);
        }

        [Fact]
        public void ProfileCompletionStoresByUpdateAloneAndTheEditReplacesIt()
        {
            using (var db = LocalDatabase.Open())
            {
                // Update alone stores a row whose uuid was absent. A second Update with the same
                // uuid replaces its fields.
                db.UserRepository.Update(new User { Uuid = "user-2", FirstName = "Ali", Gender = "1", IsLoggedIn = true });
                db.Save();
            }
            using (var db = LocalDatabase.Open())
            {
                db.UserRepository.Update(new User { Uuid = "user-2", FirstName = "Reza", Gender = "1", IsLoggedIn = true });
                db.Save();
            }

            Assert.Equal("Reza", StartLookup().FirstName);
        }

        [Fact]
        public void SignOutLeavesTheStartWithNoUser()
        {
            SignIn(Signed);
            using (var db = LocalDatabase.Open())
            {
                var user = db.UserRepository.GetByUuid("user-1");
                // Signing out flips IsLoggedIn and saves; the row stays but no longer matches the
                // start lookup.
                user.IsLoggedIn = false;
                db.UserRepository.Update(user);
                Assert.True(db.Save());
            }

            Assert.Null(StartLookup());
        }

        /// <summary>FileControl.SaveCourseAndClassAndSubClassAndFileToDb for a class of type "2" and a sub-class of type "3".</summary>
        private static async Task RecordDownloads(string userUuid)
        {
            using (var db = LocalDatabase.Open())
            {
                // Each download is saved separately, and course-1 is updated again for the second
                // one. The Single at the listing shows this leaves one course row.
                db.CourseRepository.Update(new Course { Uuid = "course-1", Title = "English", UserUuid = userUuid });
                db.ClassRepository.Update(new Class { Uuid = "class-1", Title = "Lesson 1", CourseUuid = "course-1", UserUuid = userUuid, HasSubClass = false });
                db.DownloadedFileRepository.Update(new DownloadedFile { Uuid = userUuid + "-f1", LocalPath = $"MDFS/{userUuid}/a.mp4", Title = "Video", UserUuid = userUuid, ClassUuid = "class-1", FileUuid = "file-1" });
                Assert.True(await db.SaveAsync());
            }
            using (var db = LocalDatabase.Open())
            {
                db.CourseRepository.Update(new Course { Uuid = "course-1", Title = "English", UserUuid = userUuid });
                // A class with sub-classes ties its file through SubClassUuid rather than
                // ClassUuid.
                db.ClassRepository.Update(new Class { Uuid = "class-2", Title = "Lesson 2", CourseUuid = "course-1", UserUuid = userUuid, HasSubClass = true });
                db.SubClassRepository.Update(new SubClass { Uuid = "sub-1", Title = "Listening", ClassUuid = "class-2", UserUuid = userUuid });
                db.DownloadedFileRepository.Update(new DownloadedFile { Uuid = userUuid + "-f2", LocalPath = $"MDFS/{userUuid}/b.mp3", Title = "Audio", UserUuid = userUuid, SubClassUuid = "sub-1", FileUuid = "file-2" });
                Assert.True(await db.SaveAsync());
            }
        }

        [Fact]
        public async Task DownloadsAreRecordedAndMyDownloadsListsOnlyTheSignedInUsers()
        {
            await RecordDownloads("user-1");

            using (var db = LocalDatabase.Open())
            {
                // MyDownloadsWinControl, DownloadedCourseShowItemWinControl and ShowDownloadedFileWinControl.
                var course = db.CourseRepository.GetAll().Single(x => x.UserUuid == "user-1");
                // Classes are matched by both course and user, so other users' downloads of the
                // same course are left out.
                var classes = db.ClassRepository.GetAll().Where(x => x.CourseUuid == course.Uuid && x.UserUuid == course.UserUuid).ToList();
                Assert.Equal(new[] { "class-1", "class-2" }, classes.Select(c => c.Uuid).OrderBy(u => u));
                var subClass = db.SubClassRepository.GetAll().Single(x => x.ClassUuid == "class-2" && x.UserUuid == "user-1");
                Assert.Equal("Video", db.DownloadedFileRepository.GetAll().Single(x => x.ClassUuid == "class-1" && x.UserUuid == "user-1").Title);
                Assert.Equal("Audio", db.DownloadedFileRepository.GetAll().Single(x => x.SubClassUuid == subClass.Uuid && x.UserUuid == "user-1").Title);
                // No rows were recorded for user-9, so none show up.
                Assert.DoesNotContain(db.CourseRepository.GetAll(), x => x.UserUuid == "user-9");
            }
        }

        [Fact]
        public async Task SettingsDeleteOneFilesRowOrAllButTheUsers()
        {
            SignIn(Signed);
            await RecordDownloads("user-1");

            using (var db = LocalDatabase.Open())
            {
                // Removes the row whose LocalPath matches, leaving only the sub-class's audio
                // file.
                db.DownloadedFileRepository.DeleteFileByPath("MDFS/user-1/a.mp4");
                Assert.True(await db.SaveAsync());
            }
            using (var db = LocalDatabase.Open())
            {
                Assert.Equal("Audio", db.DownloadedFileRepository.GetAll().Single().Title);
                // Clears courses, classes, sub-classes and files, but keeps the signed-in user's
                // row.
                Assert.True(await db.DeleteAllDataExceptUserData());
            }
            using (var db = LocalDatabase.Open())
            {
                Assert.Empty(db.CourseRepository.GetAll());
                Assert.Empty(db.ClassRepository.GetAll());
                Assert.Empty(db.SubClassRepository.GetAll());
                Assert.Empty(db.DownloadedFileRepository.GetAll());
                Assert.Single(db.UserRepository.GetAll());
            }
        }

        [Fact]
        public void DeletingAFileThatWasNeverRecordedChangesNothing()
        {
            SignIn(Signed);
            using (var db = LocalDatabase.Open())
            {
                // FileControl.PlayBtn_Click with no recorded row.
                db.DownloadedFileRepository.Delete((DownloadedFile)null);
                db.DownloadedFileRepository.Delete("missing");
                Assert.True(db.Save());
                Assert.False(db.DownloadedFileRepository.Exist(f => f.UserUuid == "user-1"));
            }
        }

        [Fact]
        public async Task TheWalletEventStoresTheNewBalance()
        {
            SignIn(Signed);
            // The handler writes the event's user through the repository, so the start lookup then
            // sees a balance of 5000.
            await new UserWalletChagedUpdateRepositoryEventHandler().Handle(
                new UserWalletChangedEvent { User = new User { Uuid = "user-1", FirstName = "Sara", Wallet = "5000", IsLoggedIn = true } },
                CancellationToken.None);

            Assert.Equal("5000", StartLookup().Wallet);
        }
    }
}
