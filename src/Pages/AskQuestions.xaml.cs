/*
 * Collects a paid question request. On the first successful appearance it prefills contact details
 * from the signed-in user or from a request saved in Preferences, fetches the price and discount,
 * and sets the four time pickers to the current time. On every appearance it fills the place
 * fields from a place handed back by the search page, else from the current birth data, else from
 * a fixed Delhi default. Event, date and time pickers numbered 1 to 4 pass focus along a row, and
 * each change rebuilds the view model's event lists through setEvents.
 */
using System;
using torsaTro.AstroClasses;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using torsaTro.Models;
using torsaTro_Lordenex.Models;
using Xamarin.Essentials;
using torsaTro.ViewModels;
using torsaTro.Gen_Classes;
using System.Linq;

namespace torsaTro.Pages
{
    public partial class AskQuestions : ContentPage
    {
       
        clsUserDetails user;
        /// <summary>
        /// Guards the one-time setup so that returning from the place search page does not reset
        /// fields the user has already edited.
        /// </summary>
        bool appear = false;
       

        async Task startindicator()
        {
            activity.IsRunning = true;
            activity.IsEnabled = true;
            activity.IsVisible = true;
            // Pauses for 200 ms after showing the spinner before the awaiting caller continues.
            await Task.Delay(200);
        }
        void stopindicator()
        {
            activity.IsEnabled = false;
            activity.IsVisible = false;
            activity.IsRunning = false;
        }
        askQuestionVM vm = new askQuestionVM();
        /// <summary>
        /// One list is shared as the ItemsSource of all four event pickers, pkr1 to pkr4.
        /// </summary>
        List<string> events = new List<string>()
        { "Date of Marriage","Joining of Service/Job","Starting New Business"
        ,"Purchase of Vehicle","Purchase of Land/Property","Birth Date of Spouse","Birth Date of First Child",
        "Birth Date of Father","Birth Date of Mother","Birth Date of Brother",
        "Birth Date of Sister","Accident","Death in Family"};
        public AskQuestions()
        {
            InitializeComponent();
            BindingContext = vm;
            clsGen.CurrentPage = "AskQuestions";
         
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            if (!appear)
            {
                // Returning here leaves appear false, so the setup is tried again on the next
                // appearance, and the place fields are not filled this time.
                if (!clsGen.NetConnected)
                {
                    DisplayAlert("Kundli Chakra 2021", "Internet Required to Continue", "Ok");
                    return;
                }
                user = App.userdet;

                loadprice();

                var now = DateTime.Now;
          
                if (user != null)
                {
                    vm.ask.name = user.Name;
                    vm.ask.email = user.Email;
                    vm.ask.phone = user.Phone;
                }
                // A saved request is applied after the user details, so its name, email and phone
                // take precedence over the account values.
                if (Preferences.ContainsKey("savedAskQuestion"))
                {
                    var askques = JsonConvert.DeserializeObject<clsAskQuestion>(
                        Preferences.Get("savedAskQuestion", ""));
                    if (vm.Questions == null)
                    {
                        vm.getCategory();
                    }
                   
                    // If no subject matches the saved catid, FirstOrDefault gives null and the
                    // category selection is cleared.
                    QuesSubject c = vm.Subjects.FirstOrDefault(x => x.sid == askques.catid);
                    vm.selectedQuesCat = c;
                   
                    // The null-conditional keeps this from throwing when Questions is still null
                    // after getCategory, leaving no question selected.
                    topics d = vm.Questions?.FirstOrDefault(x => x.ID == askques.qid);
                    vm.selectedQuestion = d;

                    vm.ask.name = askques.name;
                    vm.ask.email = askques.email;
                    vm.ask.phone = askques.phone;
                    vm.ask.msg = askques.msg;
                  


                }
                // The bound 5 covers exactly the controls named tpkr1 to tpkr4.
                for (int i = 1; i < 5; i++)
                {
                    TimePicker tpkr = (TimePicker)FindByName("tpkr" + i.ToString());
                    tpkr.Time = new TimeSpan(now.Hour, now.Minute, now.Second);
                }
                appear = true;
            }
            // to receive the other city details.
            if (Xamarin.Forms.Application.Current.Properties.ContainsKey("OtherPlace"))
            {
                placeList pll = (placeList)Xamarin.Forms.Application.Current.Properties["OtherPlace"];

                vm.ask.place = pll.placename;
                vm.ask.country = pll.country;
                // The value and its hemisphere letter are joined, for example "28.40" + "N" gives
                // "28.40N".
                entLatt.Text = pll.latitude + pll.latsign;
                entLong.Text = pll.longitude + pll.longsign;
                btnsearchplace.Text = pll.placename + "," + pll.cityname + "," + pll.country;
                // The entry is removed after it is read, so a chosen place is applied once and
                // later appearances fall back to the birth data or the default.
                Xamarin.Forms.Application.Current.Properties.Remove("OtherPlace");

            }
            else if (clsAstroCalc.currentBirthdta != null)
            {
                vm.ask.place = clsAstroCalc.currentBirthdta.Place;
                vm.ask.country =clsAstroCalc.currentBirthdta.TransitCountry;
                entLatt.Text = clsAstroCalc.currentBirthdta.Lattitude;
                entLong.Text = clsAstroCalc.currentBirthdta.Longitude;
                btnsearchplace.Text = clsAstroCalc.currentBirthdta.Place + ", " + clsAstroCalc.currentBirthdta.City + ", " + clsAstroCalc.currentBirthdta.Country;
            }
            else
            {
                placeList pl = new placeList { placename = "Delhi", cityname = "Delhi", country = "India", latitude = "28.40", longitude = "77.13", latsign = "N", longsign = "E", statename = "Delhi", Timezone = "5.30", zone = "82.30", zonesign = "E" };

                vm.ask.place = pl.placename;
                vm.ask.country = pl.country;
                entLatt.Text = pl.latitude + pl.latsign;
                entLong.Text = pl.longitude + pl.longsign;
                btnsearchplace.Text = pl.placename + "," + pl.cityname + "," + pl.country;
            }
           
        }
        /// <summary>
        /// Binds the event pickers and then requests the price synchronously with the token and
        /// uid. Any failure, including a missing key or a failed conversion, is swallowed, and the
        /// price labels keep whatever they already showed.
        /// </summary>
        private void loadprice()
        {
            pkr1.ItemsSource = events;
            pkr2.ItemsSource = events;
            pkr3.ItemsSource = events;
            pkr4.ItemsSource = events;


            try
            {
              
                var returnvalue = clsApi.webResponsePost(JsonConvert.SerializeObject(new l<string, string>(vm.ask.token, vm.ask.uid)), "https://dev.horoscope-service.example/askQuestion/AskAmt");
                // A first status element of "1" is treated as success; any other status leaves the
                // amounts unchanged.
                if (clsApi.chkErrstatus(returnvalue)[0] == "1")
                {
                    var task = JsonConvert.DeserializeObject<Dictionary<string, string>>(returnvalue);
                    vm.Amount = Convert.ToDouble(task["AskAmnt"]);
                    vm.ask.PaidAmount = Convert.ToDouble(task["DiscountAmnt"]);
                    // Gives the percentage off the full price. For example, Amount 500 and
                    // PaidAmount 400 give 100 - 40000 / 500 = 20. An Amount of 0 does not throw,
                    // because this is double division.
                    vm.Discount = 100- ((vm.ask.PaidAmount) * 100) / vm.Amount;
                    lblofferdiscount.Text = "Special Offer " + vm.Discount.ToString() + "% off on ";
                    lbloldAmount.Text = vm.Amount.ToString();
                    lblnewAmount.Text = " : " + vm.ask.PaidAmount.ToString();
                }
             
            }
            catch (Exception)
            {

             
            }
               
           


        }
        async void btnSeachPlace(object sender, EventArgs e)
        {
            // SavingType 4 is passed to the search page, which returns the chosen place through
            // the "OtherPlace" application property read in OnAppearing.
            await Navigation.PushAsync(new searchplace() { SavingType = 4 });
        }
        void rbtnMale_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Gender is stored as 0 for male and 1 for any other state.
            if (rbtnMale.IsChecked)
            {
                vm.ask.gender = 0;
            }
            else
            {
                vm.ask.gender = 1;
            }

        }
        /// <summary>
        /// j is a row's ClassId, and all rows 1..4 are rebuilt from scratch. Rows without a
        /// selected event are skipped. A non-numeric ClassId makes Convert.ToInt32
        /// throw.
        /// </summary>
        void setEvents(string j)
        {
            // For the ClassIds 1 to 4 this always gives 5. For example, j = "2" gives Math.Max(2,
            // 4) + 1 = 5, so i runs from 1 to 4.
            int eventcount = Math.Max(Convert.ToInt32(j), 4)+1;
            vm.ask.lstEvents.Clear();
            vm.ask.lstEventsdt.Clear();
            for (int i = 1; i < eventcount; i++)
            {
                Picker eventpicker = (Picker)FindByName("pkr" + i.ToString());
                DatePicker dt = (DatePicker)FindByName("dpkr" + i.ToString());
                TimePicker tpkr = (TimePicker)FindByName("tpkr" + i.ToString());
                try
                {
                    // A picker with no selection has a null SelectedItem. The resulting
                    // NullReferenceException skips the row before anything is added, so both lists
                    // stay the same length.
                    string s = eventpicker.SelectedItem.ToString();
                    // The row's date and time are combined into a single DateTime that is stored
                    // alongside the event name.
                    DateTime dtt = new DateTime(dt.Date.Year, dt.Date.Month, dt.Date.Day, tpkr.Time.Hours, tpkr.Time.Minutes, tpkr.Time.Seconds);
                    vm.ask.lstEvents.Add(s);
                    vm.ask.lstEventsdt.Add(dtt);
                }
                catch (NullReferenceException)
                { }
            
            }
        }

        void exp_Tapped(System.Object sender, System.EventArgs e)
        {
            // The arrow icon follows the expander's current expanded state.
            if (expander.IsExpanded)
            {
                img.Source = "dropup.png";
            }
            else
            {
                img.Source = "dropdown.png";
            }
        }

        void pkr_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            Picker pk = (Picker)sender;
            // Controls in a row share their ClassId, so the picker's ClassId finds the matching
            // date picker, which is focused next.
            DatePicker dtpker = (DatePicker)FindByName("dpkr" + pk.ClassId);
            dtpker.Focus();
            setEvents(pk.ClassId);
        }

        void dpkr_DateSelected(System.Object sender, DateChangedEventArgs e)
        {
            DatePicker dt = (DatePicker)sender;
            // After a date is chosen, focus moves on to the same row's time picker.
            TimePicker tpker = (TimePicker)FindByName("tpkr" + dt.ClassId);
            tpker.Focus();
            setEvents(dt.ClassId);
        }
        void imgHome_Tapped(System.Object sender, System.EventArgs e)
        {
            // The navigation call is not awaited, so this handler returns before the pop has
            // finished.
            Navigation.PopToRootAsync();
        }

        void tpkr_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            TimePicker tpker = (TimePicker)sender;
            // The time picker's Unfocused event is where the time edit is captured, so the event
            // lists are rebuilt when it fires.
            setEvents(tpker.ClassId);
        }
    }
    /// <summary>
    /// A pair of values; the price request sends (token, uid) as Item1 and Item2.
    /// </summary>
    public class l<T1, T2> : Tuple<T1, T2>
    {
        public l(T1 item1, T2 item2) : base(item1, item2)
        {
        }
    }
}
