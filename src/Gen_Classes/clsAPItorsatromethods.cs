using torsaTro.Models;
using torsaTro.Pages;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Permission = Plugin.Permissions.Abstractions.Permission;

namespace torsaTro.Gen_Classes
{
    internal class clsAPItorsatromethods
    {
        public static string torsatrofile;
        public static string userdataFolder;
        public static string offlineDataFolder;
        public static string torsatrofoldersfile;
        public static string userAccountLinked;

        /// <summary>
        /// Sets the static paths that the other methods rely on; they stay null until this runs.
        /// The layout is MyDocuments/Data/RawData and MyDocuments/Data/{userid}. The info files are
        /// created empty and only when missing, so repeated calls keep existing content.
        /// </summary>
        public static void createUserTorsaTroFolder(string userid)
        {
            //create the data folder if it does not exist
            string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + "/Data";
            if (!System.IO.Directory.Exists(folderPath)) System.IO.Directory.CreateDirectory(folderPath);

            //offline data folder
            offlineDataFolder = System.IO.Path.Combine(folderPath, "RawData");
            if (!System.IO.Directory.Exists(offlineDataFolder)) System.IO.Directory.CreateDirectory(offlineDataFolder);

            //create the user folder
            userdataFolder = System.IO.Path.Combine(folderPath, userid);
            if (!System.IO.Directory.Exists(userdataFolder)) System.IO.Directory.CreateDirectory(userdataFolder);

            //creation of folder structure category file
            torsatrofoldersfile = userdataFolder + "/folderinfo.info";
            if (!System.IO.File.Exists(torsatrofoldersfile))
                System.IO.File.Create(torsatrofoldersfile).Close();

            //torsatro file path
            torsatrofile = System.IO.Path.Combine(userdataFolder, "TorsaTro.txt");

            //create linked account file name and if it does not exists create it
            userAccountLinked = userdataFolder + "/linkaccounts.info";
            if (!System.IO.File.Exists(userAccountLinked))
                System.IO.File.Create(userAccountLinked).Close();
        }

        /// <summary>
        /// createUserTorsaTroFolder must have run first, because the three static paths written
        /// below are set there. All three files are always overwritten. Offline or on a failed
        /// request the birth data and linked accounts are written as "[]" and the groups as the two
        /// defaults.
        /// </summary>
        public static void loadDataInFirstRun(clsUserDetails userpref)
        {
            string folderStruct = "";
            string torsatros = "";
            List<torsatro> alldata = new List<torsatro>();
            List<clsGroup> ctg = new List<clsGroup>();
            List<linkedAccounts> linkedUsers = new List<linkedAccounts>();

            //check if network then download torsatro
            if (clsGen.NetConnected)
            {
                string serverdata = clsApi.webResponsePost(JsonConvert.SerializeObject(userpref), "https://dev.bdservice.example/bd/getAllBdandGroup");
                // Server lists are used only when the first status element is "1".
                if (clsApi.chkErrstatus(serverdata)[0] == "1")
                {
                    //if success then parse the data
                    //create torsatro file
                    System.IO.File.Create(torsatrofile).Close();
                    //we get three things from server 
                    //1. catergories 2. torsatro 3.linkedUsers
                    Dictionary<string, string> cn = JsonConvert.DeserializeObject<Dictionary<string, string>>(serverdata);

                    ctg = JsonConvert.DeserializeObject<List<clsGroup>>(cn["Groups"]);
                    linkedUsers = JsonConvert.DeserializeObject<List<linkedAccounts>>(cn["linkedAccount"]);
                    if (cn["AllTorsatro"] != null)
                    {
                        // Records with status 2 or 3 are dropped here and never reach the local
                        // file.
                        alldata = JsonConvert.DeserializeObject<List<torsatro>>(cn["AllTorsatro"]).Where(x => x.status != 2 && x.status != 3).ToList();
                    }
                }
                else//request failed - default data
                {
                    // These defaults match the offline branch, so keep both in step.
                    ctg.Add(new clsGroup() { catid = "c1", catname = "TorsaTro", userid = clsGen.userid });
                    ctg.Add(new clsGroup() { catid = "c2", catname = "Other", userid = clsGen.userid });
                }
            }
            else //no internet
            {
                ctg.Add(new clsGroup() { catid = "c1", catname = "TorsaTro", userid = clsGen.userid });
                ctg.Add(new clsGroup() { catid = "c2", catname = "Other", userid = clsGen.userid });
            }

            //now write the data to the various things
            folderStruct = JsonConvert.SerializeObject(ctg);
            torsatros = JsonConvert.SerializeObject(alldata);
            System.IO.File.WriteAllText(torsatrofile, torsatros);
            System.IO.File.WriteAllText(torsatrofoldersfile, folderStruct);
            System.IO.File.WriteAllText(userAccountLinked, JsonConvert.SerializeObject(linkedUsers));
        }

        public static void readonlinecatergories()
        {
            //function to create local file for holding folder structure;
            string dataFromStorage = Xamarin.Essentials.Preferences.Get(clsConstants.logindetails, "");
            // Does nothing when no login details are stored.
            if (!string.IsNullOrEmpty(dataFromStorage))
            {
                try
                {
                    clsUserDetails info = JsonConvert.DeserializeObject<clsUserDetails>(dataFromStorage);
                    //get the server catergories available for the user and then create a file for them
                    List<clsGroup> ctg = JsonConvert.DeserializeObject<List<clsGroup>>(clsApi.PostApijson("bd/getCat", dataFromStorage, "https://dev.bdservice.example/"));
                    // An empty server list is replaced by one "other"/"Torsatro" group, which has
                    // no userid.
                    if (ctg.Count <= 0)
                        ctg.Add(new clsGroup() { catid = "other", catname = "Torsatro" });

                    //write the data to groupfile
                    createGroupfile(ctg);
                    //create folders
                    foreach (clsGroup gps in ctg)
                        System.IO.Directory.CreateDirectory(userdataFolder + "/" + gps.catname);

                    //update groups in gen classes for use during groupselect and editoption
                    clsGen.FolderCategory = ctg;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// method to check permissions
        /// </summary>
        private static async Task<bool> checkPermission()
        {
            //custom plugin here for permissions

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.MediaLibrary);
            // On the first launch ever the request is made even if permission is already granted.
            if (VersionTracking.IsFirstLaunchEver || status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.MediaLibrary);
                // If the result lacks the key, the status from the earlier check is kept.
                if (results.ContainsKey(Permission.MediaLibrary))
                    status = results[Permission.MediaLibrary];
            }
            if (status == PermissionStatus.Granted)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// function to create group catagory info file
        /// </summary>
        /// <param name="dict"></param>
        public static async void createGroupfile(List<clsGroup> dict)
        {
            //Request Storage Permission
            var display = await checkPermission();
            // When permission is not granted nothing is written, and the caller cannot tell.
            if (display)
            {
                // Rebuilt from userdataFolder, so createUserTorsaTroFolder must have set that
                // folder.
                torsatrofoldersfile = userdataFolder + "/folderinfo.info";

                //create folderfile
                if (!System.IO.File.Exists(torsatrofoldersfile))
                {
                    System.IO.File.Create(torsatrofoldersfile).Close();
                }

                //fill in the data
                System.IO.File.WriteAllText(torsatrofoldersfile, JsonConvert.SerializeObject(dict));
            }
        }

        /// <summary>
        /// function to read all the catergories available in the folder and create a file to hold this info
        /// this sun function is for offline mode only
        /// </summary>
        public static void readofflinecategory()
        {
            //check to see if the directory is created
            if (!System.IO.Directory.Exists(userdataFolder)) System.IO.Directory.CreateDirectory(userdataFolder);

            //function to create local file for holding folder structure;
            if (System.IO.Directory.GetDirectories(userdataFolder) == null)
                System.IO.Directory.CreateDirectory(userdataFolder + "/Torsatro");

            //create folder structure
            createGroupfile(new List<clsGroup>() { new clsGroup() { catid = "other", catname = "Torsatro" } });
        }
    }

    public class clsGroup
    {
        public String userid { get; set; }
        public String catid { get; set; }
        public String catname { get; set; }
        public Xamarin.Forms.Color color { get; set; }
    }

    public class clsConstants
    {
        public const String successstring = "Success";

        public const String failedstring = "Error";

        /// <summary>
        /// This Preferences key holds the serialized clsUserDetails read by readonlinecatergories.
        /// </summary>
        public const String logindetails = "LoginCredential"; 
    }

    public class clsDateTime
    {
        string date;
        string month;
        string year;
        string hour;
        string minutes;
        string seconds;
        /// <summary>
        /// Raised on every set, even when the value is unchanged.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public String Date
        {
            get { return date; }
            set
            {
                date = value;
                NotifyPropertyChanged("Date");
            }
        }

        public String Month { get { return month; } set { month = value; NotifyPropertyChanged("Month"); } }
        public String Year { get { return year; } set { year = value; NotifyPropertyChanged("Year"); } }

        public string Hour { get => hour; set { hour = value; NotifyPropertyChanged("Hour"); } }
        public string Minutes { get => minutes; set { minutes = value; NotifyPropertyChanged("Minutes"); } }
        public String Seconds { get => seconds; set { seconds = value; NotifyPropertyChanged("Seconds"); } }

        /// <summary>
        /// CallerMemberName fills in the caller's name only when no name is passed; the setters
        /// here pass it explicitly.
        /// </summary>
        protected virtual void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
