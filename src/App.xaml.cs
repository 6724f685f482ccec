/*
 * Picks the first page of the app and saves settings when it sleeps. The parameterless constructor
 * first starts the connectivity watcher, so that clsGen.NetConnected is set before the trial check
 * reads it. It then blocks on reading the stored login. If there is no logged-in user, a server
 * trial check chooses between the home carousel and the login page. The other constructors either
 * show the plan-expired page or only initialize.
 */
using torsaTro.Gen_Classes;
using Newtonsoft.Json;
using Plugin.Geolocator;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Threading.Tasks;
using torsaTro.Models;
using torsaTro.Interfaces;
using torsaTro.Pages;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace torsaTro
{
    public partial class App : Application
    {
        public static clsUserDetails userdet;
        public static int ScreenHeight { get; set; }
        public static int ScreenWidth { get; set; }

        /// <summary>
        /// Used when subscription plans have lapsed: it shows planExpired with the given plans and
        /// an optional user, and skips every login and trial check.
        /// </summary>
        public App(List<SubscriptionPlans> Plans, clsUserDetails user = null)
        {
            InitializeComponent();
            MainPage = new planExpired(Plans, user);
        }

        public App()
        {
            // The whole start-up runs only while no main page has been set yet.
            if (Application.Current.MainPage == null)
            {
                Device.SetFlags(new[] { "Expander_Experimental", "RadioButton_Experimental", "SwipeView_Experimental", "Shapes_Experimental" });
                InitializeComponent();
                // Must come before CheckTimePeriod, because its constructor sets
                // clsGen.NetConnected.
                new clsConnectivity();
                // Blocks the constructor on the async read with .Result.
                var getlogin = this.getLogin().Result;
                // The trial check runs when no user details are loaded or clsGen.isUserLogin is
                // false; a logged-in user goes straight to the home carousel.
                if (userdet == null || !clsGen.isUserLogin)
                {
                    var isRunning = this.CheckTimePeriod();
                    if (isRunning.Result)
                    {
                        clsGen.isUserLogin = false;
                        MainPage = new NavigationPage(new HomeCarouselPage());
                    }
                    else
                        MainPage = new NavigationPage(new loginuser(false));

                }
                else
                {
                    MainPage = new NavigationPage(new HomeCarouselPage());
                }
            }
        }

        /// <summary>
        /// Returns an empty string when SecureStorage throws, so callers never see the exception.
        /// </summary>
        async Task<string> getLogin()
        {
            string logindetail = "";
            try
            {
                logindetail = await SecureStorage.GetAsync("LoginCredential");
            }
            catch (Exception e)
            {


            }
            return logindetail;
        }
        /// <summary>
        /// Returns true to show the home carousel and false to show the login page. Offline it
        /// always returns true.
        /// </summary>
        private async Task<bool> CheckTimePeriod()
        {
            if (!clsGen.NetConnected)
            {
                return true;
            }
            else
            {
                DateTime dtLogin = DateTime.Now;
                // Posts the device id and the current time with its fractional seconds dropped,
                // and waits for the reply synchronously.
                string res = clsApi.webResponsePost(JsonConvert.SerializeObject(new clsUserDetails()
                {
                    device_id = DependencyService.Get<IServiceIMEI>().getImei(),
                    logindate = new DateTime(dtLogin.Year, dtLogin.Month, dtLogin.Day, dtLogin.Hour, dtLogin.Minute, dtLogin.Second),

                }), "http://dev.kcservice.example/loginregister/TrialMode");
                if (res.Contains("Device Blocked"))
                {
                    // Shows the alert, then ends the process, so the return below is not reached.
                    await Application.Current.MainPage.DisplayAlert("Kundli Chakra 2021", "Device Blocked", "Exit");
                    System.Environment.Exit(0);
                    return false;
                }
                else if (res.Contains("Login Mandatory"))
                {
                    return false;
                }
                else
                {
                    try
                    {


                        clsUserDetails user = JsonConvert.DeserializeObject<clsUserDetails>(res);
                        // If startdate is 3 days ago, it is within 60 days and dayc is about 7, so
                        // daysRemaining becomes "7 Days Remaining". If startdate is 12 days ago,
                        // dayc is about -2, so the result is false. Past 60 days, the result is
                        // true with no message.
                        if (user.startdate.AddDays(60) > DateTime.Now)
                        {
                            double dayc = (user.startdate.AddDays(10) - DateTime.Now).TotalDays;
                            if (dayc < 1)
                            {
                                return false;
                            }
                            else
                                clsGen.daysRemaining = ((int)dayc).ToString() + " Days Remaining";

                        }
                        return true;
                    }
                    catch
                    {
                        // A reply that cannot be parsed as user details sends the user to login.
                        return false;
                    }
                }
            }

        }


        /// <summary>
        /// Only sets the flags and the XAML; no main page is chosen here.
        /// </summary>
        public App(bool updateApp)
        {
            Device.SetFlags(new[] { "Expander_Experimental", "RadioButton_Experimental", "SwipeView_Experimental", "Shapes_Experimental" });
            InitializeComponent();
        }
        protected override async void OnStart()
        {



        }

        protected override void OnSleep()
        {
            // Stores a freshly built clsAppSettings as JSON under "AppSettings" in Preferences.
            clsAppSettings appSetting = new clsAppSettings();
            var str = JsonConvert.SerializeObject(appSetting);
            Preferences.Set("AppSettings", str);
        }

        protected override void OnResume()
        {
        }

    }
}
