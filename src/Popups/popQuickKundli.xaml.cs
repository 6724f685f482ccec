/*
 * Shows a quick birth chart in a popup: a header with the birth details, a lagna chart drawn in
 * the style set in clsAppSettings.ChartStyle, and a planet position table. Each time the popup
 * appears it reads its data from the static fields on clsAstroCalc. The plus and minus buttons
 * shift one date or time part and post the birth data to a calculation service. The results are
 * written back to those static fields and to Application properties, the view is redrawn, and
 * changedata is raised. Notes can be saved to a server, a tap on the background calls closePopup,
 * and dragging the frame down far enough pops the popup.
 */
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using torsaTro.Service;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popQuickKundli : PopupPage
    {
        /// <summary>
        /// lstchart holds the lagna chart rows and ppos holds the planet position rows;
        /// ChangeValues replaces both before it redraws.
        /// </summary>
        List<Dictionary<string, string>> lstchart,ppos;
        /// <summary>
        /// Set only while a pan moves downward, so at release it holds the last positive TotalY
        /// seen.
        /// </summary>
        public double Verticaltransition { get; private set; }
        string lagnaheading = "";
        string Moonheading = "";
        string Planetheading = "";
        /// <summary>
        /// Raised only after a successful recalculation in ChangeValues, with a fresh object as the
        /// sender.
        /// </summary>
        public event EventHandler changedata=null;
        clsAstroCalc astro=new clsAstroCalc();
        torsatro bd;

        /// <summary>
        /// Public field that the owner sets; the background tap handler does nothing while it is
        /// null.
        /// </summary>
        public EventHandler closePopup = null;
        NorthChart1 chart;
        PlanetPositions pp;

        public popQuickKundli()
        {
            InitializeComponent();
            // Headings are localized once in the constructor and reused on every redraw.
            lagnaheading = clsLanguage.getLanguageString("Lagna Chart");
            Moonheading = clsLanguage.getLanguageString("Moon Chart");
            Planetheading = clsLanguage.getLanguageString("Planet Positions");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Drawn at every show: QuickShow keeps this popup in clsGen.popQkKundli and shows it
            // again, so it draws the birth data loaded since.
            bd = clsAstroCalc.currentBirthdta;
            lstchart = clsAstroCalc.lagnachart;
            ppos = astro.getpp(clsAstroCalc.pp, true);
            addControls();
        }

        void addControls()
        {          
            // Needs bd, lstchart and ppos to be set first, which OnAppearing or ChangeValues does.
            editornotes.Text = bd.Notes;
            lblname.Text = bd.Name + " " + bd.Date + "/" + bd.Month + "/" + bd.Year + " " + bd.Hour + ":" + bd.Minutes + ":" + bd.Seconds + " Hrs";
            lblplace.Text = bd.Place + " " + bd.Country + " " + bd.Lattitude + "  " + bd.Longitude + "  " + bd.TimeZone;

            // The grid is cleared first so repeated calls replace the chart instead of stacking
            // charts.
            gridLagnaChart.Children.Clear();
            if (clsAppSettings.ChartStyle == chartstyle.North)
            {
                // The second argument is the Rashi of the first row plus one; for example, a Rashi
                // of "3" gives 4.
                chart = new NorthChart1(lstchart, Convert.ToInt32(lstchart[0]["Rashi"]) + 1, lagnaheading, false, 275, 300, Tooltype.LagnaChartDetailed, false, false);
                int moonstid = Convert.ToInt32(lstchart.FirstOrDefault(x => x["Planets"] == "2")["Rashi"]);
                gridLagnaChart.Children.Add(chart);
            }
            else if (clsAppSettings.ChartStyle == chartstyle.South)
            {
                // If the style matches none of the three branches, the chart grid stays empty.
                gridLagnaChart.Children.Add(new SouthChart(lstchart, lagnaheading, Tooltype.lagnachart, false) { HeightRequest = 275, WidthRequest = 300 }) ;
            }
            else if (clsAppSettings.ChartStyle == chartstyle.Bangla)
            {
                gridLagnaChart.Children.Add(new BanglaChart(lstchart, lagnaheading, Tooltype.lagnachart) { HeightRequest = 275, WidthRequest = 300 });
            }

                    // The planet table is rebuilt on every call, whatever the chart style.
                    pp = new PlanetPositions(ppos, Planetheading, false);
            gridPlanetPos.Children.Clear();
            gridPlanetPos.Children.Add(pp);
        }

        private void btnAddSub_Clicked(object sender, EventArgs e)
        {
            var lbl = (Button)sender;
            // A button whose text is "-" steps by -1 and any other text steps by +1; its ClassId
            // picks the date or time part in ChangeValues.
            int value = lbl.Text == "-" ? -1 : 1;
            ChangeValues(lbl.ClassId, value);
        }

        private async void saveNotes_Click(object sender, EventArgs e)
        {
            // Notes are saved only for records that have a torsatroId; otherwise a toast asks the
            // user to save the record first.
            if (!string.IsNullOrEmpty(bd.torsatroId))
            {
                if (!string.IsNullOrEmpty(editornotes.Text))
                {
                    // The notes go onto the shared birth data, and the session token is attached
                    // before it is serialized.
                    clsAstroCalc.currentBirthdta.Notes = editornotes.Text;
                    bd = clsAstroCalc.currentBirthdta;
                    bd.Token = clsGen.Token;
                    // When there is no connection, nothing is shown and the notes stay only in
                    // memory.
                    if (clsGen.NetConnected)
                    {

                        // A first element of "1" in the parsed response means success.
                        if (ApiService.chkErrstatus(clsApi.webResponsePost(JsonConvert.SerializeObject(bd), @"http://dev.service.example/bd/saveupdate"))[0] == "1")
                        {
                            await DisplayAlert("Saved", "Notes Saved", "Ok");
                        }
                        else
                        {
                            await DisplayAlert("Kundli Chakra 2021", "Error While Saving Data", "Ok");
                        }
                    }
                }
                else
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Text to save");
                }
            }
            else
                DependencyService.Get<IToastMessage>().Show("Save torsatro first");
        }

        private void PopupPage_BackgroundClicked(object sender, EventArgs e)
        {
            if (closePopup != null)
            {
                closePopup.Invoke(sender, e);
            }
        }

        private async void ChangeValues(string steppertype, int value)
        {
            // The short delay lets the loading overlay render before the blocking API call runs.
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            await Task.Delay(50);

            // The fields are strings; Convert.ToInt16 and the DateTime constructor throw on bad
            // values, and these lines run outside the try block.
            DateTime dt = new DateTime(Convert.ToInt16(bd.Year), Convert.ToInt16(bd.Month), Convert.ToInt16(bd.Date), Convert.ToInt16(bd.Hour), Convert.ToInt16(bd.Minutes), Convert.ToInt16(bd.Seconds));
            // A snapshot taken so the catch block can undo the change.
            string[] oldvals = { bd.Date, bd.Month, bd.Year, bd.Hour, bd.Minutes, bd.Seconds };

            // ClassId "1" to "5" selects day, month, year, hour or minute, and any other value
            // selects seconds. DateTime arithmetic carries over, so 23:59:59 plus one second
            // becomes 00:00:00 of the next day, and AddMonths clamps the day, so 31 January plus
            // one month becomes 28 or 29 February.
            switch (steppertype)
            {
                case "1":
                    dt = dt.AddDays(value);
                    break;
                case "2":
                    dt = dt.AddMonths(value);
                    break;
                case "3":
                    dt = dt.AddYears(value);
                    break;
                case "4":
                    dt = dt.AddHours(value);
                    break;
                case "5":
                    dt = dt.AddMinutes(value);
                    break;
                default:
                    dt = dt.AddSeconds(value);
                    break;
            }

            // Values are written back without zero padding, so minute 5 becomes "5".
            bd.Date = dt.Day.ToString();
            bd.Month = dt.Month.ToString();
            bd.Year = dt.Year.ToString();
            bd.Hour = dt.Hour.ToString();
            bd.Minutes = dt.Minute.ToString();
            bd.Seconds = dt.Second.ToString();
            string jsondata = JsonConvert.SerializeObject(bd);
            // The whole birth record, including the shifted date, is posted to the calculation
            // service.
            string basicres = clsApi.PostApijson("Horo/getbasicval", jsondata, "http://calc.service.example/");
            // A missing key or bad JSON in the response lands in the catch block, which restores
            // the old date and time.
            try
            {
                Dictionary<string, string> task = JsonConvert.DeserializeObject<Dictionary<string, string>>(basicres);
                // ppraw is parsed once here for the display rows and again below for the raw
                // values stored on clsAstroCalc.
                ppos = astro.getpp(JsonConvert.DeserializeObject<double[]>(task["ppraw"]), true);
                lstchart = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(task["lagnachartdetailed"]);
                clsAstroCalc.pp = JsonConvert.DeserializeObject<double[]>(task["ppraw"]);
                clsAstroCalc.ppF2 = JsonConvert.DeserializeObject<double[]>(task["ppF2"]);
                clsAstroCalc.varga = JsonConvert.DeserializeObject<int[,]>(task["varga"]);
                clsAstroCalc.lagnachart = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(task["lagnachartdetailed"]);
                clsAstroCalc.currentBirthdta = bd;
                clsAstroCalc.Tithi = Convert.ToInt32(task["Tithi"]);
                // Stores the serialized birth data with the new date and time under the "bd" key.
                Application.Current.Properties["bd"] = jsondata;

                addControls();

                if (changedata != null)
                {
                    changedata(new object(), new EventArgs());
                }
            }
            catch (Exception ex)
            {
                // Restores the snapshot so bd matches the charts that are still on screen.
                bd.Date = oldvals[0];
                bd.Month = oldvals[1];
                bd.Year = oldvals[2];
                bd.Hour = oldvals[3];
                bd.Minutes = oldvals[4];
                bd.Seconds = oldvals[5];
                DependencyService.Get<IToastMessage>().Show("Error While Loading Data");
            }
            // Runs after both the success path and the catch block.
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }

        async void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // Only downward drags move the frame with the finger.
                    if (e.TotalY > 0)
                    {
                        await RecordPlayFrame.TranslateTo(0, e.TotalY, 250, null);
                        Verticaltransition = e.TotalY;
                    }
                    break;
                case GestureStatus.Completed:
                    // A release more than 75 units down slides the frame to 200 and closes the top
                    // popup; otherwise the frame is moved to the final TotalY offset of the
                    // gesture.
                    if (Verticaltransition > 75)
                    {
                        await RecordPlayFrame.TranslateTo(0, 200, 100);
                        var pages = PopupNavigation.Instance.PopupStack;
                        // PopAsync is called only while at least one popup is on the stack.
                        if (pages.Any())
                        {
                            await PopupNavigation.Instance.PopAsync();
                        }

                    }
                    else
                    {
                        await RecordPlayFrame.TranslateTo(0, e.TotalY, 250, null);
                    }

                    break;
            }
        }
    }
}
