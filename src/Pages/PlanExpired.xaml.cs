/*
 * Lists subscription plans in a picker, fills the contact fields from the user details when they
 * are given, and on the send button posts an order request to the API. If the server answers with
 * success, the user can choose to open a WhatsApp chat carrying the returned order id, and the app
 * then exits.
 */
using torsaTro.Interfaces;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class planExpired : ContentPage
    {
        clsUserDetails details=null;
        List<SubscriptionPlans> Subsplans;
        public planExpired(List<SubscriptionPlans> plans,clsUserDetails UserDetails=null)
        {
            InitializeComponent();
            // Picker entries are "price/name" strings built in the same order as plans, so a
            // picker index is also an index into Subsplans.
            PlanPicker.ItemsSource = plans.Select(x => x.Price +"/"+ x.Plan_Name).ToList();
            // Selects the last plan. On an empty list, LastOrDefault gives null and IndexOf
            // returns -1, so nothing is selected.
            PlanPicker.SelectedIndex = plans.IndexOf(plans.LastOrDefault());
            Subsplans = plans;
            if(UserDetails!=null)
            {
                entName.Text = UserDetails.Name;
                entPhone.Text = UserDetails.Phone;
                entEmail.Text = UserDetails.Email;
                details = UserDetails;
            }
        }

        private async void btnSendRequest_Clicked(object sender, EventArgs e)
        {
            if(string.IsNullOrEmpty(entEmail.Text)||string.IsNullOrEmpty(entName.Text)||string.IsNullOrEmpty(entPhone.Text))
            {
                DependencyService.Get<IToastMessage>().Show("Enter Mandatory Data");
                return;
            }
            SubscriptionPlans plan = Subsplans[PlanPicker.SelectedIndex];

            Orders orders = new Orders()
            {
                Name = entName.Text,
                email = entEmail.Text,
                Phone = entPhone.Text,
                Plan_id = plan.Plan_Id,
                requesttime = DateTime.Now,
                Amount=plan.Price
            };
            // Without user details, the entered email is used as the user id.
            if (details!=null)
            {
                orders.Userid = details.Userid;
            }
            else
            {
                orders.Userid = entEmail.Text;
            }

            var res = clsApi.PostApijson("subscription/subscriptionRequest",JsonConvert.SerializeObject(orders), "http://dev.api.example/");
            // The reply is read as a string array: element 0 is the status, and element 1 is the
            // order id put into the chat text.
            string[] result = JsonConvert.DeserializeObject<string[]>(res);
            if(result[0]=="Success")
            {
                // DisplayAlert returns true when "Call Support" is chosen.
                if (await DisplayAlert("Kundli Chakra 2021", "Request Submitted. Complete Payment Process to activate plan", "Call Support", "Exit"))
                {
                    try
                    {
                        Device.OpenUri(new Uri("whatsapp://send?phone=+915550100100&text=Activate my Plan for Order Id:- "+result[1]));
                    }
                    catch (Exception)
                    {
                        await DisplayAlert("Not Installed", "Whatsapp Not Installed", "ok");
                    }
                }
                // After a success reply the app exits whether or not the chat was opened. Any
                // other status leaves the page open with no message.
                System.Environment.Exit(0);
            }
        }
    }
}
