/*
 * Process-wide holder of settings and machine facts. A lazily created single instance serves
 * app.config settings, caches the logged-in user from the database, and stores keys and a database
 * config string that other code sets. It also reports the processor id, OS platform and version,
 * and the files in the MDFS folder. The stored values stay null until their setters are called.
 */
using System;
using System.Configuration;
using System.IO;
using System.Management;
using CaldaTec.Dal.DatabaseContext;
using CaldaTec.Dal.RepoInfrastructure;
using CaldaTec.Model.DbModels;

namespace CaldaTec.Public
{
    public sealed class ResourceReader
    {
        private static ResourceReader _instance;
        private User _user;
        private string _dbConfig;
        private string _urlKey;
        private string _fileKey;


        private ResourceReader()
        {
        }
        /// <summary>
        /// Created on the first call and returned unchanged afterwards.
        /// </summary>
        public static ResourceReader GetInstance()
        {
            if (_instance == null)
                _instance = new ResourceReader();
            return _instance;
        }

        public User GetUser(bool refresh)
        {
            // The database is queried only when nothing is cached or refresh is true. A null
            // result leaves _user null, so the next call queries again even without refresh.
            if (_user == null || refresh)
                using (var unitOfWork = new UnitOfWork<QuaviriaDbContext>())
                {
                    _user = unitOfWork.UserRepository.Get(p => p.IsLoggedIn == true);
                }

            return _user;
        }
        public string GetDbConfig()
        {
            return _dbConfig;
        }
        public void SetDbConfig(string dbConfig)
        { 
            _dbConfig = dbConfig;
        }

        public string GetConfigUrl()
        {
            // AppSettings returns null for a missing key, and ToString then throws
            // NullReferenceException; the same holds for the other setting getters.
            return ConfigurationManager.AppSettings["ConfigUrl"].ToString();
        }

        public string GetApiUrl()
        {
            return ConfigurationManager.AppSettings["ApiUrl"].ToString();
        }
        public string GetBaseUrl()
        {
            return ConfigurationManager.AppSettings["BaseUrl"].ToString();
        }

        public string GetDeviceId()
        {
            try
            {
                // WMI is asked for win32_processor instances, and only the first one's processorID
                // is read. With no instances the result is an empty string.
                using var processorClass = new ManagementClass("win32_processor");
                var processorId = string.Empty;
                using var processors = processorClass.GetInstances();

                foreach (var processor in processors)
                {
                    processorId = processor.Properties["processorID"].Value.ToString();
                    break;
                }

                return processorId;
            }
            catch (Exception exception)
            {
                // Failures are logged and then rethrown to the caller.
                Logger.GetInstance().WriteExceptionLog(exception);
                throw;
            }

        }
        public string GetOsName()
        {
            var info = Environment.OSVersion;

            // Platform is a PlatformID enum name such as Win32NT, not a product name.
            return info.Platform.ToString();
        }
        public string GetOsVersion()
        {
            var info = Environment.OSVersion;


            return info.Version.ToString();

        }

        public string GetPushToken()
        {
            return ConfigurationManager.AppSettings["PushToken"].ToString();
        }

        public string GetApiToken()
        {
            return ConfigurationManager.AppSettings["ApiToken"].ToString();
        }

        public string GetUrlKey()
        {
            return _urlKey;
        }
                
        public string GetFileKey()
        {
            return _fileKey;
        }
        public void SetUrlKey(string urlKey)
        {
             _urlKey = urlKey;
        }
        public void SetFileKey(string fileKey)
        {
            _fileKey = fileKey;
        }
        public bool GetDownloadedFilesAll(ref string[] DownloadedFiles)
        {
            var currentDirectory = Directory.GetCurrentDirectory();

            // Lists the MDFS folder under the current working directory. A missing folder makes
            // Directory.GetFiles throw, so true is the only value ever returned.
            currentDirectory += "\\MDFS";


            DownloadedFiles = Directory.GetFiles(currentDirectory);

            return true;
        }


    }

}
