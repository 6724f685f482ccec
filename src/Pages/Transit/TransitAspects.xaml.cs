/*
 * Loads a list of transit aspects once, when the page first appears, and shows them in a list.
 * Birth data stored under the "bd" key is used if present. Otherwise a request is built from the
 * current time and fixed default values. The transit place is then always filled from
 * clsGen.getTransitPlace. The request is sent as JSON to the API, and the reply is bound to
 * lstAspects, with a loading page shown while this runs.
 */
using torsaTro.Gen_Classes;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Transit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransitAspects : ContentPage
    {
        /// <summary>
        /// Set true after the first appearance, so returning to this page does not repeat the
        /// request.
        /// </summary>
        public bool appear = false;
        ObservableCollection<clsTransitAspects> obcoll = new ObservableCollection<clsTransitAspects>();
        public TransitAspects()
        {
            InitializeComponent();
            lblheading.Text = clsLanguage.getLanguageString("Upcoming period in your life as per Transit and Planetry Aspects");
            BindingContext = this;
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                // setData is async void and runs synchronously up to its first await, so its own
                // !appear check still sees false before the next line sets it.
                setData();
                appear = true;
            }
        }
        private async void setData()
        {
            DateTime date = DateTime.Now;

            if (!appear)
            {
                //Showing the indicator
                DependencyService.Get<Interfaces.IActivityIndicator>().ShowLoadingPage("Loading...");

                // Awaiting here gives the loading page a chance to show before the synchronous
                // request below blocks.
                await Task.Delay(100);

                Models.torsatro bd = null;
                if (clsGen.CheckPropertiesContains("bd"))
                {
                    bd = JsonConvert.DeserializeObject<Models.torsatro>(Application.Current.Properties["bd"].ToString());
                    // A stored transit moment is kept; only an empty TransitDate is replaced by
                    // now, as unpadded strings (for example 5 rather than 05).
                    if (string.IsNullOrEmpty(bd.TransitDate))
                    {
                        bd.TransitDate = date.Day.ToString();
                        bd.TransitMonth = date.Month.ToString();
                        bd.TransitYear = date.Year.ToString();
                        bd.TransitHour = date.Hour.ToString();
                        bd.TransitMinutes = date.Minute.ToString();
                        bd.TransitSeconds = date.Second.ToString();
                    }

                }

                else
                {

                    // With no stored data, the birth moment and the transit moment are both now,
                    // with fixed location and time zone strings and settings from clsAppSettings.
                    bd = new Models.torsatro();
                    bd.Date = date.Day.ToString();
                    bd.Month = date.Month.ToString();
                    bd.Year = date.Year.ToString();
                    bd.Hour = date.Hour.ToString();
                    bd.Minutes = date.Minute.ToString();
                    bd.Seconds = date.Second.ToString();

                    bd.Lattitude = "28.40N";
                    bd.Longitude = "77.13E";
                    bd.TimeZone = "5.30";
                    bd.ayanmasa = Models.clsAppSettings.Ayanamsha;
                    bd.truerahuketu = Models.clsAppSettings.rahuketu;

                    bd.WarTimeHour = "0";
                    bd.WarTimeMin = "0";
                    bd.WartimeSign = "0";

                    bd.TransitDate = date.Day.ToString();
                    bd.TransitMonth = date.Month.ToString();
                    bd.TransitYear = date.Year.ToString();
                    bd.TransitHour = date.Hour.ToString();
                    bd.TransitMinutes = date.Minute.ToString();
                    bd.TransitSeconds = date.Second.ToString();
                }

                Models.placeList pl = clsGen.getTransitPlace();

                // Value and sign are concatenated as text, so the sign follows the number.
                bd.TransitLongitude = pl.longitude + pl.longsign;
                bd.TransitLattitude = pl.latitude + pl.latsign; ;
                bd.TransitTimeZone = pl.Timezone;
                bd.TransitCity = pl.cityname;
                bd.TransitPlace = pl.placename;
                bd.TransitCountry = pl.country;

                try
                {
                    string str = getResult(bd);

                    // Assigning a new collection replaces the list's items source rather than
                    // updating the old one.
                    obcoll = JsonConvert.DeserializeObject<ObservableCollection<clsTransitAspects>>(str);
                    lstAspects.ItemsSource = obcoll;
                }
                catch (Exception)
                {
                }

            }
            // Runs after both paths, so the loading page is dismissed either way.
            clsGen.stopindicator();
        }

        private string getResult(Models.torsatro bd)
        {

            // The whole object is the request body, and the selected language index goes in the
            // query string; the post returns the raw response string.
            string str = JsonConvert.SerializeObject(bd);

            return clsApi.PostApijson("Transit/aspectTransit?lang=" + clsGen.getselectLangIndex().ToString(), str, "http://api.example/");


        }

    }

}
