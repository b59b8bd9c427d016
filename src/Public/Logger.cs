using System;
using System.IO;
using System.Linq;

namespace CaldaTec.Public
{
    /// <summary>
    /// It does logging any exceptions that unintentionally occured; 
    /// </summary>
    public sealed class Logger
    {
        #region Fields

        private static Logger _instance;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Logger"/> class.
        /// </summary>
        private Logger()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <returns></returns>
        public static Logger GetInstance()
        {
            if (_instance == null)
                _instance = new Logger();
            return _instance;
        }

        /// <summary>
        /// Writes the exception log.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns></returns>
        public bool WriteExceptionLog(Exception ex)
        {
            bool success = false;
            string currentDir = String.Format(@"{0}\Logs", System.IO.Directory.GetCurrentDirectory());
            string time = String.Format("{0}:{1}:{2}", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            if (!System.IO.Directory.Exists(currentDir))
                System.IO.Directory.CreateDirectory(currentDir);

            // getting current directory path and creating log file

            // Daily log file
            string LogFilePath = System.IO.Path.Combine(currentDir, $"Exception_Log_{DateTime.Now.Year}" +
                $"-{DateTime.Now.Month}-{DateTime.Now.Day}.txt");

            // opening and write the log file.
            var fs = new FileStream(LogFilePath, FileMode.Append, FileAccess.Write);
            using (StreamWriter sw = new StreamWriter(fs))
            {
                sw.WriteLine("_________________________<<Exception Message>>_________________________");
                sw.WriteLine(time);
                sw.WriteLine(ex.Message);
                sw.WriteLine(ex.StackTrace);
                sw.WriteLine();
                // Walks the whole inner-exception chain; reassigning ex changes only the local
                // copy.
                while (ex.InnerException != null)
                {
                    sw.WriteLine("_________________________<<Inner Message>>_________________________");
                    sw.WriteLine(ex.InnerException.Message);
                    sw.WriteLine(ex.InnerException.StackTrace);
                    sw.WriteLine();
                    ex = ex.InnerException;
                }
                // Closing the writer also closes fs; the later Dispose has no further effect.
                sw.Close();
                success = true;
            }
            return success;
        }

        #endregion Methods
    }
}
