/*
 * A popup that runs a password reset in two stages. The send stage checks the email, asks a remote
 * endpoint whether the user exists, then awaits clsSMTP.forgetPassword; on success it swaps the
 * send section for the verify section. The verify stage matches the typed code against
 * clsSMTP.otp, clears the stored "OtpTime" and "otp" preferences, opens SetNewPassword for that
 * email and closes every popup. OnAppearing uses the stored "OtpTime" to pick a section, so a code
 * sent within the last 30 minutes can still be verified when the page reopens.
 */
using torsaTro.Interfaces;
using torsaTro.Models;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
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
    public partial class ForgetPassword : PopupPage
    {
        public int visiblelayout = 0;
        bool res = false;

        public ForgetPassword()
        {
            InitializeComponent();
            
        }
        private async void sendotp_Clicked(object sender, EventArgs e)
        {
            // Only a loose format check: any text containing both "@" and "." passes, so "a@b." is
            // accepted.
            if (string.IsNullOrEmpty(entEmail.Text) || !entEmail.Text.Contains("@") || !entEmail.Text.Contains("."))
            {
                await Application.Current.MainPage.DisplayAlert("Kundli Chakra 2021", "Enter Valid Email id", "OK");
                return;
            }
            if (ValidateUser(entEmail.Text))
            {
                activity.IsRunning = true;
                // Yields briefly before the send starts.
                await Task.Delay(200);
                res = await new clsSMTP().forgetPassword(entEmail.Text);
                if (res)
                {
                    activity.IsRunning = false;
                    DependencyService.Get<IToastMessage>().Show("OTP Sent Successfully");
                    StkSendOtp.IsVisible = false;
                    stkVerify.IsVisible = true;
                }
                // Runs whether or not the send succeeded; a false result shows no message and
                // leaves the send section visible.
                activity.IsRunning = false;
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Kundli Chakra 2021", "User Not Register", "OK");
            }
        }
        private bool ValidateUser(string userid)
        {
            
           // Blocks until the post returns and treats any response containing the substring "true"
           // as an existing user.
           string res = clsApi.webResponsePost(JsonConvert.SerializeObject(new clsUserDetails { Email = userid }), "http://dev.horoscope-service.example/loginregister/chkuser");
            if (res.Contains("true"))
                return true;
            else
                return false;
        }

        private async void btnVerifyCode_Clicked(object sender, EventArgs e)
        {            
            // The null check keeps Equals from being called on empty input; the match is an exact
            // string comparison with the otp's text form.
            if (entryOtp.Text != null && entryOtp.Text.Equals(clsSMTP.otp.ToString()))
            {
                Preferences.Remove("OtpTime");
                Preferences.Remove("otp");
                var page = new SetNewPassword { emailid = entEmail.Text };
                Navigation.PushModalAsync(page);
                await PopupNavigation.Instance.PopAllAsync(true);
            }
            else
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Kundli Chakra 2021", "Invaid OTP", "OK");
            }

        }
        protected override void OnAppearing()
        {
            try
            {
                if (Preferences.ContainsKey("OtpTime"))
                {
                    // Stored 10:00 plus 30 minutes is 10:30, so at 10:31 the send section shows;
                    // before then the verify section shows.
                    if (Convert.ToDateTime(Preferences.Get("OtpTime", "")).AddMinutes(30) < DateTime.Now)
                        StkSendOtp.IsVisible = true;
                    else
                    {
                        stkVerify.IsVisible = true;
                        StkSendOtp.IsVisible = false;
                    }
                }
            }
            catch (Exception)
            {
                // A stored time that cannot be parsed falls back to the send section.
                StkSendOtp.IsVisible = true;
            }
        }
    }
}
