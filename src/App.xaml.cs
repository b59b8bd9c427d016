/*
 * Starts the WPF application: the constructor builds a static service provider with MediatR and
 * AutoMapper, then the Startup handler either runs a command-line mode that encrypts or decrypts
 * the executable's configuration and exits, or decrypts that configuration into ResourceReader and
 * opens a window. It opens the main window for a user stored as logged in, and the login window
 * otherwise. Encryption and decryption touch the same three entries: the DbConnection connection
 * string and the FileKey and UrlKey app settings.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Windows;
using AutoMapper;
using MediatR;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.DependencyInjection;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Model.DbModels;
using CaldaTec.Properties;
using CaldaTec.Public;
using CaldaTec.View;
using CaldaTec.View.Login;
using CaldaTec.ViewControls;

namespace CaldaTec
{
    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Set once, in the constructor, so it is available before the Startup event runs.
        /// </summary>
        public static ServiceProvider ServiceProvider { get; private set; }

        private void ConfigureServices(IServiceCollection services)
        {
            // MediatR handlers and AutoMapper profiles are found by scanning the assembly that
            // contains App.
            services.AddMediatR(typeof(App).GetTypeInfo().Assembly);
            services.AddAutoMapper(typeof(App));
            ServiceProvider = services.BuildServiceProvider();
        }

        public App()
        {
            var services = new ServiceCollection();
            ConfigureServices(services);
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            AppCenter.Start("<APPCENTER_APP_SECRET>",
                typeof(Analytics), typeof(Crashes));
            try
            {
                // The flag may appear at any position, but the key must be the second argument;
                // otherwise the handler returns before any window is created.
                if (e.Args.Contains("encrypt-config"))
                {
                    if (e.Args.Length < 2 || e.Args[1] != "<CONFIG_ENCRYPTION_KEY>")
                    {
                        return;
                    }

                    EncryptConfiguration("<CONFIG_ENCRYPTION_KEY>");
                    // Ends the process at once, so the normal UI start below never runs in this
                    // mode.
                    Environment.Exit(0);
                }

                if (e.Args.Contains("decrypt-config"))
                {
                    if (e.Args.Length < 2 || e.Args[1] != "<CONFIG_ENCRYPTION_KEY>")
                    {
                        return;
                    }

                    DecryptConfiguration("");
                    Environment.Exit(0);
                }

                // Shown first so something is on screen while the configuration is decrypted and
                // the database is queried.
                var loadingWindow = new LoadigWindow();
                loadingWindow.Show();
                // Must run before the unit of work is created, because the database connection
                // string is handed to ResourceReader here.
                DecryptConfiguration("");

                // The using declaration disposes the unit of work when the try block ends, after
                // the next window is open.
                using var uow = new UnitOfWork<QuaviriaDbContext>();

                // A null result means no stored user is flagged as logged in, which leads to the
                // login window.
                var user = uow.UserRepository.Get(p => p.IsLoggedIn);

                if (user != null)
                {
                    var generator = WindowGenerator.GetGenerator(user);
                    generator.Show(new AccessWinControl(user));
                }
                else
                {
                    var loginWin = new UserAccessWindow();
                    loginWin.Show();
                }

                loadingWindow.Close();
            }
            catch (Exception exception)
            {
                // Any failure above, including a missing configuration entry, is logged, reported
                // with a message box, and ends the application.
                Logger.GetInstance().WriteExceptionLog(exception);
                MessageBox.Show(MessageReturn.GetInstance().ReturnMessageById("FailOperation"));
                Shutdown();
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            FileManager.GetInstance().DeleteTempFiles();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            FileManager.GetInstance().DeleteTempFiles();
            base.OnExit(e);
        }

        /// <summary>
        /// Each entry is read and decrypted, and only the plain values are passed to
        /// ResourceReader; the file itself is not changed.
        /// </summary>
        private void DecryptConfiguration(string key)
        {
            var config = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
            if (config.GetSection("connectionStrings") is ConnectionStringsSection csSection)
            {
                var dbConStr =
                    AesEncDec.GetInstance()
                        .DecryptString(key, csSection.ConnectionStrings["DbConnection"].ConnectionString);
                ResourceReader.GetInstance().SetDbConfig(dbConStr);
            }

            if (config.GetSection("appSettings") is AppSettingsSection appSettings)
            {
                // If either setting is missing, the indexer returns null and reading Value throws.
                var fileKey = appSettings.Settings["FileKey"].Value;
                var urlKey = appSettings.Settings["UrlKey"].Value;

                var decUrlKey = AesEncDec.GetInstance().DecryptString(key, urlKey);
                var decFileKey = AesEncDec.GetInstance().DecryptString(key, fileKey);
                ResourceReader.GetInstance().SetFileKey(decFileKey);
                ResourceReader.GetInstance().SetUrlKey(decUrlKey);
            }
        }

        /// <summary>
        /// Replaces the three entries with their encrypted forms and writes them back to the
        /// configuration file.
        /// </summary>
        private void EncryptConfiguration(string key)
        {
            var config = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
            if (config.GetSection("connectionStrings") is ConnectionStringsSection csSection)
            {
                var encConStr =
                    AesEncDec.GetInstance()
                        .EncryptString(key, csSection.ConnectionStrings["DbConnection"].ConnectionString);
                csSection.ConnectionStrings["DbConnection"].ConnectionString = encConStr;
            }

            // Returning here also skips Save, so an encrypted connection string set above is not
            // written to the file.
            if (!(config.GetSection("appSettings") is AppSettingsSection appSettings))
            {
                return;
            }

            var fileKey = appSettings.Settings["FileKey"].Value;
            var urlKey = appSettings.Settings["UrlKey"].Value;


            var encUrlKey = AesEncDec.GetInstance().EncryptString(key, urlKey);
            var encFileKey = AesEncDec.GetInstance().EncryptString(key, fileKey);
            appSettings.Settings["UrlKey"].Value = encUrlKey;
            appSettings.Settings["FileKey"].Value = encFileKey;
            config.Save();
        }

        private void App_OnDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // e.Handled is left unset, so WPF's default handling of the exception continues after
            // it is logged.
            Logger.GetInstance().WriteExceptionLog(e.Exception);
        }
    }
}
