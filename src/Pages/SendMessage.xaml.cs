/*
 * A Xamarin.Forms page where the signed-in user writes and sends a message. Its entries bind to a
 * clssendMessage instance. The first time the page appears, that instance is filled with name,
 * email and phone from App.userdet. On the send tap the page checks connectivity, the terms
 * checkbox and each field, then posts the object as JSON. A reply that reads as true closes the
 * page with a success toast; anything else shows a failure toast.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using RestSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendMessage : ContentPage
    {
        /// <summary>
        /// The binding context, so CheckFields and the serialized payload both read the user's
        /// current input from this object.
        /// </summary>
        clssendMessage mesage = new clssendMessage();
        clsUserDetails user;
        /// <summary>
        /// Set after the first OnAppearing, so returning to this page, for example from the terms
        /// web view, keeps what the user edited instead of reloading the stored profile.
        /// </summary>
        bool appear;
        public SendMessage()
        {
            InitializeComponent();
            BindingContext = mesage;
        }

        public SendMessage(string text="")
        {
            InitializeComponent();
            BindingContext = mesage;
            // Only this constructor records the page name in clsGen.CurrentPage.
            clsGen.CurrentPage = "SendMessage";

        }

        protected override void OnAppearing()
        {
            if (!appear)
            {
                user = App.userdet;
                mesage.name = user.Name;
                mesage.email = user.Email;
                mesage.phone = user.Phone;
                entname.Text = user.Name;
                entmobile.Text = user.Phone;
                entemail.Text = user.Email;
                appear = true;
            }
        }

        private void termsAndCondition_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new DisplayWebView("https://astro-terms.example/terms", "Terms And Condition"));
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            if (clsGen.NetConnected) {
                if (chktandc.IsChecked) {
                    if (CheckFields()) {
                        // uid is set just before serializing, so the payload carries the current
                        // clsGen.userid.
                        mesage.uid = clsGen.userid;
                        string sendmsg = JsonConvert.SerializeObject(mesage);
                        string res = clsApi.PostApijson("message/send", sendmsg,"https://dev.horoscope-service.example/");
                        bool resu = false;
                        // Convert.ToBoolean accepts only "true" or "false" text, in any case. A
                        // null reply gives false, and any other text throws and is caught, so resu
                        // stays false and the failure toast shows.
                        try
                        {
                             resu = Convert.ToBoolean(res);                            
                        }
                        catch (Exception ex)
                        {
                        }
                        if (resu)
                        {
                            // Pops through the application's main page navigation rather than this
                            // page's own Navigation property.
                            Application.Current.MainPage.Navigation.PopAsync();
                            DependencyService.Get<Interfaces.IToastMessage>().Show("Message Send Successfully", true);
                        }
                        else
                        {
                            DependencyService.Get<Interfaces.IToastMessage>().Show("Unable to Send Message", false);
                        }

                    }
                }
                else
                {
                    DependencyService.Get<Interfaces.IToastMessage>().Show("Please Check Terms and Condition", true);
                }
            }
            else
            {
                DependencyService.Get<Interfaces.IToastMessage>().Show("Internet Required", true);
            }
        }

        private bool CheckFields()
        {
            // The checks run in order and stop at the first failure, so only one toast shows and
            // focus moves to that field.
            if (string.IsNullOrEmpty(mesage.name))
            {
                DependencyService.Get<Interfaces.IToastMessage>().Show("Enter a Valid Name", true);
                entname.Focus();

                return false;
            }

            // Only requires "@" and "." somewhere in the text, so "a.b@c" passes.
            if (string.IsNullOrEmpty(mesage.email) || !mesage.email.Contains("@") || !mesage.email.Contains("."))
            {
                DependencyService.Get<Interfaces.IToastMessage>().Show("Enter a Valid Email Id", true);
                entemail.Focus();
                return false;
            }


            // Counts characters, not digits, so "12345-6789" (10 characters) passes.
            if (string.IsNullOrEmpty(mesage.phone) || mesage.phone.Length < 10)
            {
                DependencyService.Get<Interfaces.IToastMessage>().Show("Enter a Valid Mobile No.", true);
                entmobile.Focus();
                return false;
            }


            if (string.IsNullOrEmpty(mesage.msg))
            {
                DependencyService.Get<Interfaces.IToastMessage>().Show("Write Your Message Before Send", true);
                edtmsg.Focus();
                return false;
            }
            return true;

        }

        async Task startindicator()
        {

            activity.IsRunning = true;
            activity.IsEnabled = true;
            activity.IsVisible = true;
            // The short delay gives the UI a chance to render the indicator before an awaiting
            // caller continues.
            await Task.Delay(200);
        }

        private void stopindicator()
        {
            activity.IsEnabled = false;
            activity.IsVisible = false;
            activity.IsRunning = false;
        }

        private void imgHome_Tapped(object sender, EventArgs e)
        {
            // The home icon only pops one page off the navigation stack.
            Navigation.PopAsync();
        }
    }
}
