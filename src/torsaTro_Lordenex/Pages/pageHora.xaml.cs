/*
 * On the first successful appearance, sends the current local date and time with the transit
 * place, ayanamsa and Rahu/Ketu setting to the hora service, then fills the day and night grids
 * from the reply. Without a network connection, or when the request or parsing fails, appear stays
 * false, so the next appearance tries again.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using torsaTro;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro_Lordenex.Pages
{
    /// <summary>
    /// The day and night horas of today at the current place, from the panchang/hora service.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageHora : ContentPage
    {
        clsLanguage lang = new clsLanguage();
        /// <summary>
        /// Set only after both grids are filled, so later appearances do not add the labels a
        /// second time.
        /// </summary>
        bool appear;
        public pageHora()
        {
            InitializeComponent();
            clsGen.CurrentPage = "pageHora";
            Title = clsLanguage.getLanguageString("Hora");
            lang.LoadLanguage(mainStack);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (appear)
                return;
            if (!clsGen.NetConnected)
            {
                await DisplayAlert(clsGen.appname, "Internet Required", "OK");
                return;
            }
            // Uses the device's local clock, with the place returned by clsGen.getTransitPlace.
            DateTime dt = DateTime.Now;
            placeList place = clsGen.getTransitPlace();
            torsatro bd = new torsatro
            {
                Date = dt.Day.ToString(),
                Month = dt.Month.ToString(),
                Year = dt.Year.ToString(),
                Hour = dt.Hour.ToString(),
                Minutes = dt.Minute.ToString(),
                Seconds = dt.Second.ToString(),
                Lattitude = place.latitude + place.latsign,
                Longitude = place.longitude + place.longsign,
                TimeZone = place.Timezone,
                Place = place.placename,
                City = place.cityname,
                Country = place.country,
                ayanmasa = clsAppSettings.Ayanamsha,
                truerahuketu = clsAppSettings.rahuketu,
                WarTimeHour = "0",
                WarTimeMin = "0",
                WartimeSign = "0"
            };
            lblDate.Text = clsLanguage.getDateofBirthString(dt, true) + " " + clsLanguage.getDayOfWeekNameString(dt) + "\n" + place.placename + ", " + place.country;
            try
            {
                // PostApijson returns the reply as a string, so this call blocks until the reply
                // arrives. Any exception from it or from deserializing falls to the catch block.
                string result = clsApi.PostApijson("panchang/hora?lang=" + clsGen.getselectLangIndex().ToString(), JsonConvert.SerializeObject(bd), "http://astro.example/");
                // Two columns: the planet number and the time the hora starts. Rows 1 to 12 are the
                // day horas, rows 13 to 24 the night horas.
                string[,] hora = JsonConvert.DeserializeObject<string[,]>(result);
                string[] planetname = clsAstroCalc.getPlanetNamesFull();
                // Starts at 1, so row 0 of the reply is never shown.
                for (int i = 1; i <= 24; i++)
                {
                    Grid grid = i <= 12 ? gridDayHora : gridNightHora;
                    // For example, i = 12 goes to day row 11, and i = 13 goes to night row 0.
                    int row = i <= 12 ? i - 1 : i - 13;
                    // Column 0 is converted to an integer to index planetname. A non-numeric value
                    // throws, and a value past the end of the array throws as well; both end in
                    // the toast.
                    grid.Children.Add(new Label { Text = planetname[Convert.ToInt32(hora[i, 0])], TextColor = clsGen.getPlanetColor(hora[i, 0]) }, 0, row);
                    grid.Children.Add(new Label { Text = hora[i, 1], TextColor = Color.Black }, 1, row);
                }
                appear = true;
            }
            catch (Exception)
            {
                // Shows the error as a toast instead of an alert. appear is left false, so the
                // next appearance retries.
                DependencyService.Get<IToastMessage>().Show("Error While Generating Hora");
            }
        }
    }
}
