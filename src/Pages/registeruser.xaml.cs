/*
 * Registers a new account. CheckFields validates the form; btnregister_Clicked then checks the
 * connection, builds a clsUserDetails with device details and the current time, and posts it as
 * JSON. On an "Error" response or a null reply it shows a toast and stays on this page. On success
 * it pushes the login page with the same details and removes this page from the stack.
 */
using System;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    /// <summary>
    /// Registration: posts the new account to the login server's register route, in the same
    /// shape as login (a clsUserDetails body, a clsResponse reply). On success the login page
    /// opens with the new email and password filled in.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class registeruser : ContentPage
    {
        public registeruser()
        {
            InitializeComponent();
            clsGen.CurrentPage = "RegisterPage";
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, which shows a toast and focuses
        /// the offending field. The email only has to contain "@" and "." somewhere, the phone only
        /// needs at least 10 characters of any kind, and the password must be non-empty and equal
        /// to its confirmation.
        /// </summary>
        private bool CheckFields()
        {
            if (string.IsNullOrEmpty(entName.Text))
            {
                DependencyService.Get<IToastMessage>().Show("Enter Name");
                entName.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(entEmail.Text) || !entEmail.Text.Contains("@") || !entEmail.Text.Contains("."))
            {
                DependencyService.Get<IToastMessage>().Show("Enter Valid Email id");
                entEmail.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(entPhone.Text) || entPhone.Text.Length < 10)
            {
                DependencyService.Get<IToastMessage>().Show("Enter a Valid Mobile No.");
                entPhone.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(entPassword.Text))
            {
                DependencyService.Get<IToastMessage>().Show("Enter Password");
                entPassword.Focus();
                return false;
            }
            if (entPassword.Text != entConfirmPassword.Text)
            {
                DependencyService.Get<IToastMessage>().Show("Password and Confirm Password Should be Same");
                entConfirmPassword.Focus();
                return false;
            }
            return true;
        }

        private async void btnregister_Clicked(object sender, EventArgs e)
        {
            if (!CheckFields())
                return;
            // Checked after validation, so form errors are reported even when offline.
            if (!clsGen.NetConnected)
            {
                await DisplayAlert(clsGen.appname, "Internet Required to continue", "Ok");
                return;
            }
            try
            {
                await clsGen.startindicator();
                DateTime RegisterDate = DateTime.Now;
                clsUserDetails userDet = new clsUserDetails();
                userDet.Name = entName.Text;
                // Only the email is trimmed; the name, phone and password are sent exactly as
                // typed.
                userDet.Email = entEmail.Text.Trim();
                userDet.Phone = entPhone.Text;
                userDet.password = entPassword.Text;
                userDet.device_name = DeviceInfo.Name;
                userDet.device_id = DependencyService.Get<IServiceIMEI>().getImei();
                // Rebuilding the date from its parts drops the fractions of a second; for example,
                // 10:15:30.742 becomes 10:15:30. The login date is set to the same value.
                userDet.registerdate = new DateTime(RegisterDate.Year, RegisterDate.Month, RegisterDate.Day, RegisterDate.Hour, RegisterDate.Minute, RegisterDate.Second);
                userDet.logindate = userDet.registerdate;
                string message = clsApi.webResponsePost(JsonConvert.SerializeObject(userDet), "https://dev.login-service.example/loginregister/register");
                clsResponse clsres = JsonConvert.DeserializeObject<clsResponse>(message);
                // Stopped before either toast, so the indicator never stays up behind a message.
                clsGen.stopindicator();
                if (clsres == null || clsres.Response == "Error")
                {
                    // The server's message says why, e.g. that the email is already registered.
                    DependencyService.Get<IToastMessage>().Show(clsres == null ? "Registration Failed" : clsres.Result);
                    return;
                }
                DependencyService.Get<IToastMessage>().Show("Registered Successfully");
                // The login page is pushed first and this page is removed afterwards, so going
                // back from login skips the registration form.
                await Navigation.PushAsync(new loginuser(userDet));
                Navigation.RemovePage(this);
            }
            catch (Exception)
            {
                clsGen.stopindicator();
                DependencyService.Get<IToastMessage>().Show("Registration Failed");
            }
        }

    }
}
