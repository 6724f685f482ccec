/*
 * Lets a user set a new password for the email address given in emailid. On submit it checks that
 * both password fields match, then posts the email and new password as JSON to a change-password
 * endpoint. On success it shows a toast and opens the login page modally; otherwise it shows an
 * alert.
 */
using Xamarin.Forms;
using torsaTro.Interfaces;
using torsaTro.Models;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Threading.Tasks;

namespace torsaTro.Pages
{
	public class clssendMessage
	{
		public String id { get; set; }
		public DateTime dt { get; set; }
		public String name { get; set; }
		public String email { get; set; }
		public String phone { get; set; }
		public String uid { get; set; }
		public String msg { get; set; }
		public String appname { get; set; }
	}
	public partial class SetNewPassword : ContentPage
	{
		/// <summary>
		/// Set this before the page appears: OnAppearing copies it into the email entry, and that
		/// entry's text is what gets sent.
		/// </summary>
		public string emailid;
		public SetNewPassword()
		{
			InitializeComponent();
			Gen_Classes.clsGen.CurrentPage = "SendMessage";
		}
		protected override void OnAppearing()
		{
			entEmailId.Text = emailid;
		}
		async void btnSubmit_Clicked(Object sender, EventArgs e)
		{
			// A null password is rejected here, but an empty password that matches an empty
			// confirmation passes.
			if (NewPassword.Text == null || NewPassword.Text != ConfirmPassword.Text)
			{
				await DisplayAlert("Kundli Chakra 2021", "New Password and Confirm Password Should be Same", "Ok");
			}
			else
			{
				activity.IsRunning = true;
				// The short delay lets the activity indicator render before the synchronous post
				// call.
				await Task.Delay(100);
				clsUserDetails userDetails = new clsUserDetails();
				userDetails.Email = entEmailId.Text;
				userDetails.password = NewPassword.Text;
				String mydetails = JsonConvert.SerializeObject(userDetails);
				String val = clsApi.webResponsePost(mydetails, "http://dev.astroservice.example/loginregister/changepass");

                activity.IsRunning = false;
                // Success depends only on the reply text containing "Successfull", and a null
                // reply goes to the error alert.
                if (val != null && val.Contains("Successfull"))
                {
                    DependencyService.Get<IToastMessage>().Show("Password Changed Successfully");
                    Navigation.PushModalAsync(new loginuser(false));
                }
                else
                {
                    await DisplayAlert(Gen_Classes.clsGen.appname, "Password could not be changed. Please try again.", "Ok");
                }
			}
		}
        
    }
}
