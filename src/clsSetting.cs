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
        public static string alertFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "alertSettings.setting");
    }
}
