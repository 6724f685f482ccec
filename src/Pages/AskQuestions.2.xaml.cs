using torsaTro.Helper;
using torsaTro.Model;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;
namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AskQuestions : ContentPage
    {
        ClsCommon incall = new ClsCommon();
        private string placename;
        private string plocename;
        double lattt;
        double longg;
        private DateTime ConvertType(string tobb, DateTime d1)
        {

            DateTime combinedTime = d1;

            // Takes the text after the last space as the meridiem marker. With no space,
            // LastIndexOf returns -1, so the whole string is compared instead.
            string tobtype = tobb.Substring(tobb.LastIndexOf(" ") + 1);
            // Only an exact "PM" adds 12 hours. For example, d1 at 03:30 with tobb "03:30 PM"
            // gives 15:30. A 12 PM input would become 24:00, rolling over into the next day.
            if (tobtype == "PM")
                combinedTime = combinedTime.AddHours(12);

            return combinedTime;
        }
        public void rbtnMale_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Checks the checked state of the Male button only. When Male is unchecked, the Female
            // button is assumed to be selected.
            string wmale = e.Value.ToString();
            if (wmale == "True")
            {
                gender = "Male";
            }
            else
            {
                gender = "Female";
            }
        }
        public void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }
        private void exp_Tapped(object sender, EventArgs e)
        {
            if (expander.IsExpanded == false)
            {
                expander.IsExpanded = true;
            }
            else
            {
                expander.IsExpanded = false;
            }
        }
        Color color;
        Boolean iscolorchage = false;
        AskMdl ask = new AskMdl();
        public AskQuestions()
        {
            InitializeComponent();
            pkrsub.BindingContext = DataSource.GetSub();
            ask.pob ="#City mandantory than Country";
            ask.tob = DateTime.Now.TimeOfDay;
            ask.dob=DateTime.Now;
        }
        string gender="Male";
        int i;
        protected override void OnAppearing()
        {
            // Reads LoginId by reflection from whatever the current MainPage is. This throws if
            // that page type has no LoginId property or the value is null.
            ask.srno = incall.getcountByid(Application.Current.MainPage.GetType().GetProperty("LoginId").GetValue(Application.Current.MainPage, null).ToString(), "SrNo");
            // Rebinds the category picker on every appearance, replacing the list the constructor
            // set. All four event pickers are then cleared, so no stale selections survive a
            // return to this page.
            ObservableItem<string> countryList = DataSource.GetQuestionJSON("getSubjects", 0, 0, "0", "0");
            pkrsub.BindingContext = countryList;
            pkr1.BindingContext = new ObservableItem<string>();
            pkr2.BindingContext = new ObservableItem<string>();
            pkr3.BindingContext = new ObservableItem<string>();
            pkr4.BindingContext = new ObservableItem<string>();

        }
        string IDcountry;
        string IDcity;
        string IDstate;
        protected override bool OnBackButtonPressed()
        {
            // Back closes an open popup before it closes the page. While a lookup is running, back
            // is swallowed so the handler isn't cut off partway through.
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                //it means there is a popup is opened, close it instead of closing whole page. 
                PopupNavigation.Instance.PopAsync(true);
                return true; // Do not Exit page
            }
            else if (activity.IsRunning)
            {
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }
        protected override void OnDisappearing()
        {

        }
        protected async void SubProcedure()
        {

        }


        void pkr_SelectedIndexChanged(object sender, EventArgs e)
        {
            ObservableItem<string> countryList;
            Picker picker = (Picker)sender;
            // Each picker refills only the pickers after it and clears the rest, keeping the chain
            // consistent. Picker 3's list does not depend on any earlier selection.
            switch (picker.ClassId)
            {
                case "1":
                    // Convert.ToInt32 on SelectedItem needs the item to be convertible to an
                    // integer. A null selection gives 0.
                    countryList = DataSource.GetQuestionJSON("getTopic", Convert.ToInt32(pkrsub.SelectedItem), 1, "0", "0");
                    pkr1.BindingContext = countryList;
                    pkr2.BindingContext = new ObservableItem<string>();
                    pkr3.BindingContext = new ObservableItem<string>();
                    pkr4.BindingContext = new ObservableItem<string>();
                    break;
                case "2":
                    countryList = DataSource.GetQuestionJSON("getQuestion", Convert.ToInt32(pkrsub.SelectedItem), Convert.ToInt32(pkr1.SelectedItem), "0", "0");
                    pkr2.BindingContext = countryList;
                    pkr3.BindingContext = new ObservableItem<string>();
                    pkr4.BindingContext = new ObservableItem<string>();
                    break;
                case "3":
                    countryList = DataSource.GetQuestionJSON("getEvents", 0, 0, "0", "0");
                    pkr3.BindingContext = countryList;
                    pkr4.BindingContext = new ObservableItem<string>();
                    break;
                case "4":
                    countryList = DataSource.GetQuestionJSON("getEvntsAdtional", 0, Convert.ToInt32(pkr3.SelectedItem), "0", "0");
                    pkr4.BindingContext = countryList;
                    break;
                case "5":
                case "6":
                    break;
            }
        }
        MediaFile file;
        string astrodays;
        string astrotime;
        string tz;
        string astroport;
        ObservableItem<string> passtrodata;


        protected async void btnSeachPlace(object sender, EventArgs e)
        {
            entLong.Text = "";
            entLatt.Text = "";
            activity.IsRunning = true;
            activity.IsVisible = true;
            activity.IsEnabled = true;
            activity.Color = Color.Blue;

            placename = entname.Text;
            plocename = entname.Text;

            // The short delays give the activity indicator and updated entries a chance to render
            // before the next await.
            await System.Threading.Tasks.Task.Delay(50);
            Xamarin.Essentials.Location location = null;
            try
            {
                var request = new GeolocationRequest(GeolocationAccuracy.High);
                // Device coordinates are only a starting point. They are sent to the place
                // service, and its LATI, LONGI and PLACE fields can overwrite them.
                location = await Geolocation.GetLocationAsync(request);

                if (location != null)
                {
                    entLatt.Text = location.Latitude.ToString();
                    entLong.Text = location.Longitude.ToString();
                    lattt = Convert.ToDouble(entLatt.Text);
                    longg = Convert.ToDouble(entLong.Text);
                    // The query string is built from raw values. ask.dob and ask.tob are formatted
                    // with the current culture's ToString.
                    string path = "?plocname=" + plocename + "&placename=" + placename + "&dt=" + ask.dob + "&tme=" + ask.tob + "&lat=" + Convert.ToString(lattt) + "&log=" + Convert.ToString(longg);
                    // The reply is expected as comma-separated KEY$VALUE pairs. A field without
                    // '$' makes res2[1] throw, and that exception is swallowed by the general
                    // catch.
                    string[] results = ClsHttp.HttpRequestPlaceget(path).Split(',');

                    foreach (var x in results)
                    {
                        string[] res2 = x.Split('$');
                        if (res2[0] == "TZ")
                        {
                            tz = res2[1];
                            await System.Threading.Tasks.Task.Delay(50);
                        }
                        else if (res2[0] == "LONGI")
                        {
                            longg = Convert.ToDouble(res2[1]);
                            entLong.Text = Convert.ToString(longg);
                            await System.Threading.Tasks.Task.Delay(50);
                        }
                        else if (res2[0] == "LATI")
                        {
                            lattt = Convert.ToDouble(res2[1]);
                            entLatt.Text = Convert.ToString(lattt);
                            await System.Threading.Tasks.Task.Delay(50);
                        }
                        else if (res2[0] == "PLACE")
                        {
                            if (res2[1] == "Invalid Request")
                            {
                                await DisplayAlert("Invalid Location", "Alert", "Ok");
                            }
                            else
                            {
                                entname.Text = res2[1];
                                ask.pob = entname.Text;
                                await System.Threading.Tasks.Task.Delay(50);
                            }
                        }
                        // These positional checks run inside the loop, once per field, and assume
                        // at least seven comma-separated parts. A shorter reply throws
                        // IndexOutOfRangeException, which is swallowed below.
                        if (results[1] == "Invalid")
                        {
                            activity.IsRunning = false;
                            activity.IsVisible = false;
                            activity.IsEnabled = false;
                            await DisplayAlert("Date&Time & Place Validation", "Enter correct Date&Time \n & Place of Birth", "Ok");
                            // An early return skips the common indicator reset, so it is reset
                            // here first.
                            return;
                        }

                        else
                        {

                        }
                        // This check does not return, so remaining fields are still processed and
                        // the alert can repeat on each pass.
                        if (results[6] == "empty")
                        {
                            activity.IsRunning = false;
                            activity.IsVisible = false;
                            activity.IsEnabled = false;
                            await DisplayAlert("Date&Time & Place Validation", "Please enter time", "Ok");
                        }
                        else
                        {

                        }
                    }
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
            }
            catch (FeatureNotEnabledException fneEx)
            {
            }
            catch (PermissionException pEx)
            {
            }
            catch (Exception ex)
            {
            }
            // This reset is reached on success and also after any swallowed exception, so the
            // indicator never stays spinning.
            activity.IsRunning = false;
            activity.IsVisible = false;
            activity.IsEnabled = false;
            await System.Threading.Tasks.Task.Delay(50);
        }
        string date = "";
        string topic = "";
        string quest = "";
        string memail;
        string memphone;
        void dpkr_DateSelected(object sender, DateChangedEventArgs e)
        {
            DateTime date;
            date = e.NewDate;
        }
        bool valueChanged = false;
        void tpkr_Unfocused(object sender, FocusEventArgs e)
        {
            if (!valueChanged)
            {
                // The flag is set and cleared with nothing in between, so this currently has no
                // effect.
                valueChanged = true;

                valueChanged = false;
            }
        }
        }
}
