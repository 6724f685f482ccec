/*
 * Runs a login screen. It checks the email and password, then posts a JSON user record to a login
 * endpoint; the record carries the device name, the login time cut to whole seconds and a device
 * identifier. The reply is unpacked into user details, languages, subscription plans and orders. A
 * user with no paid order lasting through today, and more than ten days past registration, goes to
 * a plan-expired page. Otherwise session values go into clsGen, credentials are stored, and the
 * app either shows the home carousel or pops back.
 */
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using torsaTro.Pages;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class loginuser : ContentPage
    {
        /// <summary>
        /// Set only by the first constructor; when true, a successful login pops this page instead
        /// of replacing the application's main page.
        /// </summary>
        private bool blnpopup = false;

        public loginuser(bool popup = false)
        {
            InitializeComponent();
            blnpopup = popup;
            clsGen.CurrentPage = "LoginPage";
        }
        /// <summary>
        /// Prefills the form from an existing user record, leaving blnpopup false and
        /// clsGen.CurrentPage unchanged.
        /// </summary>
        public loginuser(clsUserDetails userdet)
        {
            InitializeComponent();
            entEmail.Text = userdet.Email;
            entPassword.Text = userdet.password;
        }

        async Task startindicator()
        {
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            // The caller resumes only after this 200 ms pause that follows showing the loading
            // page.
            await Task.Delay(200);
        }

        private void stopindicator()
        {
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }

        /// <summary>
        /// Checks run in order: empty email, empty password, then connectivity. Each failure shows
        /// a message and returns before the loading page appears.
        /// </summary>
        private async void btnlogin_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(entEmail.Text))
            {
                DependencyService.Get<IToastMessage>().Show("Enter Email");
                return;
            }
            if (string.IsNullOrEmpty(entPassword.Text))
            {
                DependencyService.Get<IToastMessage>().Show("Enter Password");
                return;
            }
            if (!clsGen.NetConnected)
            {
                await DisplayAlert("Kundli Chakra 2021", "Internet Required to continue", "Ok");
                return;
            }
            try
            {
                await startindicator();

                await Task.Run(async () =>
                {
                    // The whole request flow runs on the main thread because it reads entry
                    // fields, shows alerts and navigates; the inner Task.Run moves only the HTTP
                    // post off it.
                    await Device.InvokeOnMainThreadAsync(async () =>
                    {
                        if (!string.IsNullOrEmpty(entEmail.Text) && !string.IsNullOrEmpty(entPassword.Text))
                        {
                            clsUserDetails userDet = new clsUserDetails();
                            userDet.password = entPassword.Text;
                            userDet.Email = entEmail.Text;
                            DateTime RegisterDate = DateTime.Now;
                            userDet.device_name = DeviceInfo.Name;
                            // Rebuilding the DateTime drops fractions of a second, so 10:15:30.742
                            // is sent as 10:15:30.
                            userDet.logindate = new DateTime(RegisterDate.Year, RegisterDate.Month, RegisterDate.Day, RegisterDate.Hour, RegisterDate.Minute, RegisterDate.Second);
                            userDet.device_id = DependencyService.Get<IServiceIMEI>().getImei();
                            string userJsonString = JsonConvert.SerializeObject(userDet);
                            string message = await Task.Run(() => clsApi.webResponsePost(userJsonString, "https://dev.login-service.example/loginregister/login?makelogEntry=true&returnLang=true"));
                            clsResponse clsres = JsonConvert.DeserializeObject<clsResponse>(message);
                            // An "Error" reply shows its Result text and returns before any stored
                            // credential is touched.
                            if (clsres.Response == "Error")
                            {
                                DependencyService.Get<IToastMessage>().Show(clsres.Result);
                                stopindicator();
                                return;
                            }
                            // Removed before parsing, so a reply that fails to parse leaves no
                            // earlier login in Preferences.
                            Preferences.Remove("LoginCredential");
                            try
                            {
                                // Result is itself a JSON array of four JSON strings, read by
                                // position: user, languages, plans, orders.
                                string[] loginres = JsonConvert.DeserializeObject<string[]>(clsres.Result);
                                App.userdet = JsonConvert.DeserializeObject<clsUserDetails>(loginres[0]);
                                clsLanguage.languagelst = JsonConvert.DeserializeObject<List<Language>>(loginres[1]);
                                List<SubscriptionPlans> lstSubscriptionPlans = JsonConvert.DeserializeObject<List<SubscriptionPlans>>(loginres[2]);
                                List<Orders> orders = JsonConvert.DeserializeObject<List<Orders>>(loginres[3]);
                                userDet = App.userdet;
                                bool isplanAvailable = false;
                                // A null order list leaves isplanAvailable false. Only paid orders
                                // ending today or later count, so an order that ended yesterday or
                                // is unpaid does not.
                                if (orders != null)
                                    isplanAvailable = orders.Any(x => x.End_Date.Date >= RegisterDate.Date && x.Payment_Status == true);
                                if (orders == null || orders.Count == 0 || isplanAvailable == false)
                                {
                                    // A grace period applies without an active plan. With
                                    // registerdate at 1 March 09:00, login is allowed until 11
                                    // March 09:00 and redirected after that.
                                    if (RegisterDate > App.userdet.registerdate.AddDays(10))
                                    {
                                        _ = Navigation.PopAsync();
                                        // The plan-expired page gets the plan list and user;
                                        // returning here skips the session setup and credential
                                        // storage below.
                                        _ = Navigation.PushAsync(new planExpired(lstSubscriptionPlans,App.userdet));
                                        return;
                                    }
                                }
                                clsGen.Token = userDet.Token;
                                clsGen.userid = userDet.Userid;
                                clsGen.email = userDet.email;
                                clsGen.sessionid = userDet.sessionid;
                                clsAPItorsatromethods.createUserTorsaTroFolder(userDet.Userid);
                                string userLoginJson = JsonConvert.SerializeObject(userDet);
                                // Preferences keeps the server's user record, while SecureStorage
                                // keeps the submitted email and password JSON.
                                Preferences.Set("LoginCredential", userLoginJson);
                                await SecureStorage.SetAsync("LoginCredential", userJsonString);
                                clsGen.isUserLogin = true;
                                if (!blnpopup)
                                    ((App)Application.Current).MainPage = new NavigationPage(new HomeCarouselPage());
                                else
                                    _ = Navigation.PopAsync();

                            }
                            catch (JsonReaderException)
                            {
                                // Malformed JSON inside the nested strings ends here, with
                                // LoginCredential already removed.
                                stopindicator();
                                DependencyService.Get<IToastMessage>().Show("Login Failed");
                            }
                            catch (TaskCanceledException cancelex)
                            {
                                await DisplayAlert("", "Error Catch", "OK");
                                // Like the general handler below, this passes the exception
                                // message to clsApi.ChangeLoginSession after the alert.
                                clsApi.ChangeLoginSession(cancelex.Message);
                            }
                            catch (Exception excep)
                            {
                                await DisplayAlert("", "Error\n" + excep.Message, "OK");
                                clsApi.ChangeLoginSession(excep.Message);
                            }
                        }
                    });
                });
            }
            catch (Exception)
            {
                // Catches failures outside the inner try, such as the request itself or parsing
                // the outer reply; finally hides the loading page again in every case.
                stopindicator();
                DependencyService.Get<IToastMessage>().Show("Login Failed");
            }
            finally
            {
                stopindicator();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // When any popup is open, the back press closes all popups and is consumed; otherwise
            // default handling applies.
            if (PopupNavigation.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync();
                return true;
            }
            return base.OnBackButtonPressed();
        }
        private async void btnregister_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new registeruser());
        }

        private void eyeshowhide_Tapped(object sender, EventArgs e)
        {
            // The icon's current source decides the toggle: an "eyeshow" source switches to masked
            // text with the hide icon, and any other source reveals the text.
            if (eyeicon.Source.ToString().Contains("eyeshow"))
            {
                eyeicon.Source = "eyehide.png";
                entPassword.IsPassword = true;
            }
            else
            {
                eyeicon.Source = "eyeshow.png";
                entPassword.IsPassword = false;
            }
            //Move the cursor to the end of password
            if (entPassword.Text != null)
            {
                // Guarded because an entry the user never typed into can have null Text.
                entPassword.CursorPosition = entPassword.Text.Length;
            }
        }

        private async void forgetPass_Tapped(object sender, EventArgs e)
        {
            if (Preferences.ContainsKey("OtpTime"))
            {
                DateTime otpTime = Convert.ToDateTime(Preferences.Get("OtpTime", ""));
                // Minutes are rounded by Convert.ToInt32. An OTP saved 29 min 20 s ago rounds to
                // 29 and is restored into clsSMTP.otp; one saved 29 min 40 s ago rounds to 30 and
                // is cleared.
                if (Convert.ToInt32((DateTime.Now - otpTime).TotalMinutes) < 30)
                {
                    clsSMTP.otp = Convert.ToInt32(Preferences.Get("otp", ""));
                }
                else
                {
                    // Clearing both keys means the next tap skips this check until a new OTP time
                    // is saved.
                    Preferences.Remove("OtpTime");
                    Preferences.Remove("otp");
                }
            }
            // The forgot-password popup opens whether or not an OTP was restored.
            ForgetPassword forget = new ForgetPassword();
            await PopupNavigation.Instance.PushAsync(forget);
        }
    }
}
