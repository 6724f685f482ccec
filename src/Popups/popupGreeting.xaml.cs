/*
 * Builds a startup greeting popup from the data passed to its constructor: a row for each birthday
 * name, an optional tithi label, and one line for each dictionary entry. A birthday row gets a
 * WhatsApp button only when it has a phone number, and clicking that button opens a WhatsApp send
 * link. The checkbox stores in Preferences whether to show the alert at startup. Callers can await
 * PopupClosedTask, which completes with "Done" when the page disappears.
 */
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popupGreeting : Rg.Plugins.Popup.Pages.PopupPage
    {

        /// <summary>
        /// Completed only by OnDisappearing, so an awaiting caller resumes after the popup leaves
        /// the screen.
        /// </summary>
        TaskCompletionSource<string> taskCompletionSource;
        public Task<string> PopupClosedTask => taskCompletionSource.Task;
        public popupGreeting(List<clsBirthdayAlert>  lstNames,bool blntithi,string tithiname, Dictionary<string,string> dictfound)
        {
            this.InitializeComponent();
            lbltodaydate.Text = clsLanguage.getLanguageString("Today")+ " "+DateTime.Now.ToString("dd-MMM-yyyy");
            lblstartup.Text = clsLanguage.getLanguageString( "Show alert at Startup");
            this.taskCompletionSource = new TaskCompletionSource<string>();
            // A null or empty list hides the birthday section rather than leaving an empty panel.
            if (lstNames!=null && lstNames.Count>0)
            {
                // Show Birthdays
                this.sktbirthday.IsVisible = true;
                foreach (torsaTro.Pages.clsBirthdayAlert b in lstNames)
                {
                    StackLayout sk = new StackLayout { Orientation = StackOrientation.Horizontal };
                    sk.Children.Add(new Label { Text =b.name,HorizontalTextAlignment =TextAlignment.Center,VerticalTextAlignment =TextAlignment.Center });
                    if (!string.IsNullOrEmpty(b.phoneno))
                    {
                        // ClassId carries the number and name joined by '@', such as "123@Name",
                        // so the shared click handler can recover both.
                        ImageButton img = new ImageButton { Source= ImageSource.FromFile ("whatsapp.png"),HeightRequest=25,ClassId=b.phoneno+"@"+b.name };
                        img.Clicked += Whataspp_Clicked;
                        sk.Children.Add(img);
                    }
                   this.sktbirthday.Children.Add(sk);
                }
            }
            else
            {
                this.sktbirthday.IsVisible=false;
            }
            // Show Thithi
            this.lblTithi.IsVisible = blntithi;
            this.lblTithi.Text = tithiname;

            // Show Plant

            foreach (var v in dictfound)
            {
                this.sktplnt.Children.Add(new Label { Text =v.Key+" in "+v.Value, });
            }

        }

        private void Whataspp_Clicked(object sender, EventArgs e)
        {
            // Splits at each '@' and takes the first two parts as the number and the name.
            string[] s = ((ImageButton)sender).ClassId.Split('@');
            string phoneno = s[0];
            string name = s[1];
            string strmsg = "Wish You a Very Happy Birthday "+name;
            try
            {
                string url = "whatsapp://send?phone=" + phoneno;
                if (!string.IsNullOrWhiteSpace(strmsg))
                {
                    url += "&text=" + strmsg;
                }
                Device.OpenUri(new Uri(url));
            }
            catch (Exception)
            {
               

                // Any exception while building or opening the link is shown as a toast, and the
                // handler returns.
                Xamarin.Forms.DependencyService.Get<IToastMessage>().Show("Whatsapp Not Installed..");
                return;
            }
           
        }

        protected override void OnDisappearing()
        {
            // TrySetResult is used instead of SetResult, so disappearing again does not throw on
            // an already completed task.
            this.taskCompletionSource.TrySetResult("Done");
        }

        private void cbShowstartup_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Saves the checkbox state under the alertOnstatup key each time it changes.
            Preferences.Set("alertOnstatup", this.cbshowstartup.IsChecked);
        }
    }
}
