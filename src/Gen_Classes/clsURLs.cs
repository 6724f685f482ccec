using System;
using System.IO;

namespace torsaTro.Gen_Classes
{
    /// <summary>
    /// Where the data downloaded on the first run (gen/getFirstRunData) is kept.
    /// </summary>
    public class clsURLs
    {
        public static string directorypath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Data", "Config");
        public static string langfilepath = Path.Combine(directorypath, "language.json");
        public static string Wartimefile = Path.Combine(directorypath, "wt.txt");
    }

    /// <summary>
    /// Reply of gen/getupdateinfo: when the server's translation table last changed.
    /// </summary>
    public class UpdateInfo
    {
        public DateTime UpdateLanguagetime { get; set; }
    }
}
