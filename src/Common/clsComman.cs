#region "References"
using System.Configuration;
using System.IO;
#endregion

namespace Common
{
    /// <summary>
    /// Common settings of the back end, from App.config.
    /// </summary>
    public class clsComman
    {
        /// <summary>Base URL that image links are built on.</summary>
        public string GetURL()
        {
            return ConfigurationManager.AppSettings["BaseURL"];
        }

        /// <summary>Folder of the given kind ("UserUploads", "Temp") under FilePath.</summary>
        public string GetFilePath(string vFolder)
        {
            return Path.Combine(ConfigurationManager.AppSettings["FilePath"], vFolder);
        }
    }
}
