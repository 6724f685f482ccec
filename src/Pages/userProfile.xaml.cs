/*
 * Shows the signed-in user's details and lets them change their password, log out or return home.
 * The user record is read once from the JSON kept in Preferences under "LoginCredential".
 * OnAppearing reads that record to fill the labels, and the password change checks the record's
 * password and then overwrites it. A password change posts the whole record and writes it back to
 * Preferences only when the reply is exactly "Successfull".
 */
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class userProfile : ContentPage
    {
        /// <summary>
        /// Filled by the constructor; OnAppearing reads it and saveNewPassword_Clicked both checks
        /// and overwrites its password.
        /// </summary>
        clsUserDetails logindetails;
        public userProfile()
        {
            InitializeComponent();
            logindetails = JsonConvert.DeserializeObject<clsUserDetails>(Preferences.Get("LoginCredential", "").ToString());
            torsaTro.Gen_Classes.clsGen.CurrentPage = "userProfile";
        }
        protected override void OnAppearing()
        {
            useremail.Text = logindetails.Email;
            usermob.Text = logindetails.Phone;
            username.Text = logindetails.Name;
        }

        /// <summary>
        /// Keeps the arrow in step with the expander: dropup while expanded, dropdown while
        /// collapsed.
        /// </summary>
        private void changedPassword_Tapped(object sender, EventArgs e)
        {
            if (expChangePassword.IsExpanded == true)
            {
                imgchangePass.Source = "dropup.png";
            }
            else
            {
                imgchangePass.Source = "dropdown.png";

            }
        }

        /// <summary>
        /// Each tap flips masking; the icon is eyehide while masked and eyeshow while the text is
        /// visible.
        /// </summary>
        private void eyeshowhide_Tapped(object sender, EventArgs e)
        {
            if (!entpassword.IsPassword)
            {
                eyeicon.Source = "eyehide.png";
                entpassword.IsPassword = true;
            }
            else
            {
                eyeicon.Source = "eyeshow.png";
                entpassword.IsPassword = false;
            }

            // Puts the caret back at the end after the toggle; the null check keeps Length from
            // being read when the entry holds no text.
            if (entpassword.Text != null)
            {
                entpassword.CursorPosition = entpassword.Text.Length;
            }
        }

        /// <summary>
        /// The stored credentials and the login flag are cleared only after the user confirms, and
        /// before the login page is pushed.
        /// </summary>
        private async void stkLogout_Tapped(object sender, EventArgs e)
        {
            if (await DisplayAlert("Kundli Chakra Lite", "Ara You Sure You want to Logout?", "Ok", "Cancel") == true)
            {
                Preferences.Remove("LoginCredential");
                torsaTro.Gen_Classes.clsGen.isUserLogin = false;
                await Navigation.PushModalAsync(new loginuser(false));
            }

        }
        /// <summary>
        /// The 200 ms delay lets the indicator draw before the post, which returns its reply
        /// directly rather than being awaited.
        /// </summary>
        async Task startindicator()
        {
            activity.IsRunning = true;
            activity.IsEnabled = true;
            activity.IsVisible = true;
            await Task.Delay(200);
        }
        void stopindicator()
        {
            activity.IsEnabled = false;
            activity.IsVisible = false;
            activity.IsRunning = false;
        }
        /// <summary>
        /// Checks run in order, and only the first failure is reported: current password matches
        /// the stored one, new differs from current, confirmation equals new.
        /// </summary>
        private async void saveNewPassword_Clicked(object sender, EventArgs e)
        {
            if (entpassword.Text != logindetails.password)
            {
                await DisplayAlert("Kundli Chakra Lite", "Current Password Does not match", "Ok");

            }
            else if (entpassword.Text == entNewpassword.Text)
            {
                await DisplayAlert("Kundli Chakra Lite", "Current Password and New Password Must be different  ", "Ok");

            }
            else if (entNewpassword.Text != entCnfrmpassword.Text)
            {
                await DisplayAlert("Kundli Chakra Lite", "New Password and Confirm Password Does not match", "Ok");
            }
            else
            {
                await startindicator();
                logindetails.password = entNewpassword.Text;
                // The whole user record, now carrying the new password, is sent as JSON.
                string ss = clsApi.webResponsePost(JsonConvert.SerializeObject(logindetails), "http://dev.astro-service.example/loginregister/changepass");
                stopindicator();
                if (ss.Equals("Successfull"))
                {
                    // The stored credentials carry the new password, so a later change on a new
                    // page compares against it.
                    Preferences.Set("LoginCredential", JsonConvert.SerializeObject(logindetails));
                    DependencyService.Get<Interfaces.IToastMessage>().Show("Password Changed Successfully");
                }
            }
        }

        /// <summary>
        /// Replaces the root page with a fresh navigation stack, so this page is no longer in the
        /// history.
        /// </summary>
        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new HomePage());
        }
    }
}
