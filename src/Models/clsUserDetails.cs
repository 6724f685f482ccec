/*
 * User record for login and device sessions. It extends BasicUserDetails, so it also carries name,
 * email, password and phone, plus the token, user id and email copied from clsGen when an instance
 * is built.
 */
using System;
using RestSharp;
namespace torsaTro.Models
{
   public class clsUserDetails:BasicUserDetails
    {
        public string prod_id { get; set; }
       
        public string device_id { get; set; }
        public string device_name { get; set; }
        public string ip { get; set; }
        public bool  login_status { get; set; }
        public DateTime logindate { get; set; }
        public DateTime logoutdate { get; set; }
        public DateTime startdate { get; set; }
        public DateTime lastSyncedDate { get; set; }
        public bool editor { get; set; }
       
        public string a_key { get; set; }
        public bool activation { get; set; }
        public string devId { get; set; }
        public bool  blocked { get; set; }
        /// <summary>
        /// Read on every access from Xamarin.Essentials VersionTracking, so it reports the running
        /// app's version rather than a stored one.
        /// </summary>
        public string AppVersion
        {
            get
            {
                return  Xamarin.Essentials.VersionTracking.CurrentVersion;
            }
        }


        /// <summary>
        /// Get-only and returns a fixed string, so a deserializer cannot overwrite it.
        /// </summary>
        public string appkey
        {
            get { return "YOUR_APP_KEY"; }
        }
        public string sessionid { get; set; }
        public bool loginStatus { get; set; }
        public bool paymentStatus { get; set; }
        public bool exitType { get; set; }
        public DateTime registerdate { get; set; }
        public int sno { get; set; }
        /// <summary>
        /// appname and publickey are set per instance at construction. publickey reads
        /// clsGen.publickey at that moment, so later changes to clsGen don't reach existing
        /// objects.
        /// </summary>
        public string appname = "Kundli Chakra 2021";
        public string publickey { get; set; } = Gen_Classes.clsGen.publickey;
    }
}
