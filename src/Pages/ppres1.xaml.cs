/*
 * Shows a table of results when the page appears. It reads birth details stored under "bd" in the
 * application properties and posts a trimmed copy, with the API key, to "horo/getPP". It stores
 * the raw reply under "ppResult", then adds four labels to the grid for each element of the
 * returned array. A flag stops the request from running again once a stored "bd" entry has been
 * handled.
 */
using torsaTro.Gen_Classes;
using torsaTro.Models;
using torsaTro.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ppres1 : ContentPage
    {
        /// <summary>
        /// Set only after a stored "bd" entry is processed, so the page retries on its next
        /// appearance if the entry was missing.
        /// </summary>
        bool appearing = false;
        public ppres1()
        {
            InitializeComponent();
            clsGen.CurrentPage = "ppres1";
        }

        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            if (!appearing)
            {
                activity.IsRunning = true;
                activity.IsVisible = true;
                activity.IsEnabled = true;
                await Task.Delay(200);
                if (Application.Current.Properties.ContainsKey("bd"))
                {
                    bd = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["bd"].ToString());

                    string _json = JsonConvert.SerializeObject(setbdShortVal());
                    string _res = ApiService.PostApijson("horo/getPP", _json);

                    // The raw reply is cached before parsing, so it is kept even when it is not a
                    // JSON array.
                    Application.Current.Properties["ppResult"] = _res;

                    JArray ja = null;
                    int _error = 0;
                    try
                    {
                        ja = JArray.Parse(_res);
                    }
                    catch (Newtonsoft.Json.JsonReaderException jex)
                    { _error = 1; }
                    // A reply of exactly "{" alerts the user and leaves the page. Any other text
                    // that cannot be parsed leaves ja null, so no rows are drawn, but the flag is
                    // still set.
                    if (_error == 1)
                    {
                        if (_res.Equals("{"))
                        {
                            await DisplayAlert("Error", "Required Field Empty", "Ok");
                            await Application.Current.MainPage.Navigation.PopAsync();
                            return;
                        }
                    }

                    // Element x goes to grid row x+1. For example, the first element fills row 1,
                    // columns 1 to 4. Row 0 and column 0 are never filled here.
                    for (int x = 0; ja != null && x < ja.Count; x++)
                    {
                        object jv = JObject.Parse(ja[x].ToString());
                        if (jv == null)
                        {
                            return;
                        }

                        setLabel((string)((dynamic)jv).SelectToken("Rashi"), x + 1, 1);
                        setLabel((string)((dynamic)jv).SelectToken("Degree"), x + 1, 2);
                        setLabel((string)((dynamic)jv).SelectToken("SignLord"), x + 1, 3);
                        setLabel((string)((dynamic)jv).SelectToken("Nakshatra"), x + 1, 4);

                    }
                    appearing = true;
                }
                // The indicator stops whether or not any data was loaded.
                activity.IsRunning = false;
            }



        }

        torsatro bd = new torsatro();
        /// <summary>
        /// Builds the request body from the date, time, time zone and coordinates in bd, plus the
        /// API key.
        /// </summary>
        bdshort setbdShortVal()
        {
            return new bdshort
            {
                Date = bd.Date,
                Month = bd.Month,
                Year = bd.Year,
                Hour = bd.Hour,
                Minutes = bd.Minutes,
                Seconds = bd.Seconds,
                TimeZone = bd.TimeZone,
                Lattitude = bd.Lattitude,
                Longitude = bd.Longitude,
                MyAPIKey = clsSetting.MyAPIKey
            };
        }

        /// <summary>
        /// Each call adds a new Label to the grid. Nothing here removes labels added earlier.
        /// </summary>
        private void setLabel(string str,int row,int col)
        {
            Label l = new Label();
            l.Text = str;
            Grid.SetRow(l, row);
            Grid.SetColumn(l, col);
            grid.Children.Add(l);

        }
    }
}
