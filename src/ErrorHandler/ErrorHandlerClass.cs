#region "References"
using System;
using System.Configuration;
using System.IO;
#endregion

namespace ErrorHandler
{
    /// <summary>
    /// Error report of the back end: appends each message with its time to the application's log file
    /// (ErrorLogPath of App.config, one file per application).
    /// </summary>
    public class ErrorHandlerClass
    {
        public void GetErrorMessage(string vMessage, string vApplication)
        {
            string path = ConfigurationManager.AppSettings["ErrorLogPath"];
            Directory.CreateDirectory(path);
            File.AppendAllText(Path.Combine(path, vApplication + ".txt"),
                vMessage + "  " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + Environment.NewLine);
        }
    }
}
