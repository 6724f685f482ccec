using System;
using System.IO;

namespace torsaTro
{
    public class clsSetting
    {
        public static  string userid = "demouser01";
        public static  string MyAPIKey = "<MY_API_KEY>";
        public static  string panchang = "panchang/getPanchangDetails";
        public static  string lc = "Horo/getchart";
        public static  string pp = "Horo/getpp";
        public static string clientid_bd = "<CLIENT_ID>";
        public static string secretkey_bd="<CLIENT_SECRET>";
        public static string save_bd = "bd/saveupdate";
        public static string delete_bd = "bd/Del";
        public static string getAll_bd = "bd/getall";
        /// <summary>
        /// Kept in the app's personal documents folder.
        /// </summary>
        public static string alertFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "alertSettings.setting");
        /// <summary>
        /// Empty: every request goes to the host written in the code. Set: every request goes to this
        /// base url instead, keeping its path and query (see getServerUrl).
        /// </summary>
        public static string serverBaseUrl = "";
        //mail settings of clsSMTP (OTP mail); a pickup folder, when set, takes the mail instead of the server
        public static string smtpHost = "smtp.mail.example";
        public static int smtpPort = 587;
        public static bool smtpEnableSsl = true;
        public static string smtpUser = "<SMTP_USER>";
        public static string smtpPassword = "<SMTP_PASSWORD>";
        public static string smtpFrom = "noreply@mail.example";
        public static string smtpPickupDirectory = "";

        /// <summary>
        /// The url a request really goes to: unchanged while serverBaseUrl is empty, otherwise
        /// serverBaseUrl + the path and query of url (its host is ignored).
        /// </summary>
        public static string getServerUrl(string url)
        {
            if (string.IsNullOrEmpty(serverBaseUrl))
                return url;
            // url must be absolute, or the Uri constructor throws UriFormatException. PathAndQuery
            // always starts with "/", so TrimEnd keeps exactly one slash: a base ending in "/"
            // plus "/auth/authapp" joins as ".../auth/authapp". Any fragment is dropped.
            Uri uri = new Uri(url);
            return serverBaseUrl.TrimEnd('/') + uri.PathAndQuery;
        }
    }
}
