/*
 * Shows a Lal Kitab lagna chart, a moon chart and a planet position table in a popup, built from
 * the birth record, chart rows and planet positions held in static clsAstroCalc fields. The
 * constructor copies that shared data into fields, and addControls turns the fields into views.
 * The plus and minus buttons call ChangeValues, which shifts the birth date or time by one unit,
 * posts the record, writes the parsed reply back to both the fields and the static clsAstroCalc
 * fields, and then calls addControls again. A downward drag on the frame slides it away and closes
 * the popup once it passes a threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Models;

using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popQuickKundliLK : PopupPage
    {
        /// <summary>
        /// Used only through getpp, which turns a raw planet position array into the rows shown by
        /// PlanetPositions.
        /// </summary>
        private clsAstroCalc astro = new clsAstroCalc();
        /// <summary>
        /// Chart rows read by key: row 0 gives the ascendant sign, and the row whose "Planets"
        /// value is "2" gives the moon sign.
        /// </summary>
        List<Dictionary<string, string>> lstchart = new List<Dictionary<string, string>>();
        List<Dictionary<string, string>> ppos;
        /// <summary>
        /// Holds the last positive downward drag distance, because it is set only while TotalY is
        /// above zero; the Completed case reads it to decide whether to close.
        /// </summary>
        public double Verticaltransition { get; private set; }

        /// <summary>
        /// Raised on a background tap; the page does not close itself there.
        /// </summary>
        public EventHandler closePopup;
        ContentViews.NorthChart1 chart;
        ContentViews.PlanetPositions pp;
        Models.torsatro bd;
        public popQuickKundliLK()
        {
            // Must run first, because addControls writes to the labels and grids it creates.
            InitializeComponent();
            bd = clsAstroCalc.currentBirthdta;
            lstchart = clsAstroCalc.lagnachart;
            ppos = astro.getpp(clsAstroCalc.pp, true);
            addControls();
        }
        /// <summary>
        /// Rebuilds every view from bd, lstchart and ppos, so it is called once at construction and
        /// again after each recompute.
        /// </summary>
        private void addControls()
        {
            // Fields are joined as stored, with no padding; after a step they come from DateTime
            // parts, for example "5/3/1990 7:4:0 Hrs".
            lblname.Text = bd.Name + " " + bd.Date + "/" + bd.Month + "/" + bd.Year + " " + bd.Hour + ":" + bd.Minutes + ":" + bd.Seconds + " Hrs";
            lblplace.Text = bd.Place + " " + bd.Country + " " + bd.Lattitude + "  " + bd.Longitude + "  " + bd.TimeZone;
            // The translated "Lal Kitab" prefix goes on the lagna and moon chart titles but not on
            // the planet position title.
            string temp = Gen_Classes.clsLanguage.getLanguageString("Lal Kitab") + " ";
            string chart1Name = clsLanguage.getLanguageString("Lagna Chart");
            string s = temp + chart1Name;
            string chart2Name = temp + clsLanguage.getLanguageString("Moon Chart");
            string chart3Name = clsLanguage.getLanguageString("Planet Positions");

            // Clearing first makes a repeated call replace the charts instead of stacking them.
            gridLagnaChart.Children.Clear();
            gridMoonChart.Children.Clear();

            // Only the North and South styles draw charts; with any other style the chart grids
            // stay empty and only the planet positions are shown.
            if (clsAppSettings.ChartStyle == chartstyle.North)
            {
                int ascendantrashi = Convert.ToInt32(lstchart[0]["Rashi"]);
                chart = new ContentViews.NorthChart1(lstchart, ascendantrashi + 1, s, false, 0d, 0d, Tooltype.lagnachart, false, true);
                int moonrashi     = Convert.ToInt32(lstchart.FirstOrDefault(x => x["Planets"] == "2")["Rashi"]);
                // Example: ascendant 5 and moon 9 give offset -4, so the moon row becomes 9 - 4 -
                // 1 = 4, and a row in sign 2 becomes -3 + 12 = 9.
                int offset = ascendantrashi - moonrashi;
                // The moon chart gets its own copy of the rows, so the shared clsAstroCalc.lagnachart
                // and the lagna chart above keep their signs.
                var moonchart = lstchart.Select(x => new Dictionary<string, string>(x)).ToList();
                foreach (var item in moonchart)
                {
                    // The extra -1 shifts to the 0-11 range that the wrap checks below expect.
                    int rashi = Convert.ToInt32(item["Rashi"]) + offset - 1;//Adjustment done in Moon rashi form Ascendant rashi , so that always moon rashi is in 1 sq 
                    // For input signs 1 to 12 the sum lies between -11 and 22, so one wrap in
                    // either direction always lands in 0 to 11.
                    if (rashi >= 12)///Adjustment done if sign is beyond  range 1-12 then subtract 12 from it
                    {
                        rashi -= 12;
                    }
                    else if (rashi < 0)//Adjustment done if sign is beyond  range 1-12 then add  12 from it            
                    {
                        rashi += 12;
                    }
                    item["Rashi"] = rashi.ToString();
                }
                // The moved rows put the moon at sign index ascendantrashi - 1, that is sign number
                // ascendantrashi, so that sign heads the first house.
                ContentViews.NorthChart1 chart2 = new ContentViews.NorthChart1(moonchart, ascendantrashi, chart2Name, false, 0d, 0d, Tooltype.lagnachart, false, true);
                ///populate the first chart into grid
                gridLagnaChart.Children.Add(chart);
                ///populate the second chart into grid
                gridMoonChart.Children.Add(chart2);
                chart2.setRashiNo(1);
                chart.setRashiNo(1);

            }
            else if (clsAppSettings.ChartStyle == chartstyle.South)
            {
                // The South moon chart gets the same unshifted rows as the lagna chart and differs
                // only by the Tooltype it is given.
                gridLagnaChart.Children.Add(new ContentViews.SouthChart(lstchart, s, Tooltype.lagnachart, false));
                gridMoonChart.Children.Add(new ContentViews.SouthChart(lstchart, chart2Name, Tooltype.moonchart, false));
            }
            pp = new ContentViews.PlanetPositions(ppos, chart3Name, false); ;
            ///populate the planet position into grid
            gridPlanetPos.Children.Clear();
            gridPlanetPos.Children.Add(pp);

        }
        /// <summary>
        /// The button text "-" gives -1 and any other text gives +1; ClassId picks which date or
        /// time unit is stepped.
        /// </summary>
        private void btnAddSub_Clicked(object sender, EventArgs e)
        {

            Button btnSender = (Button)sender;
            int value = btnSender.Text == "-" ? -1 : 1;
            ChangeValues(btnSender.ClassId, value);


        }
        private void PopupPage_BackgroundClicked(object sender, EventArgs e)
        {
            closePopup?.Invoke(sender, e);
        }
        /// <summary>
        /// Declared async void so it can run as a click handler; the short delay yields to the UI
        /// before the post, which runs synchronously.
        /// </summary>
        private async void ChangeValues(string steppertype, int value)
        {
            DependencyService.Get<Interfaces.IActivityIndicator>().ShowLoadingPage("Loading...");
            await System.Threading.Tasks.Task.Delay(50);
            // Stepping through DateTime lets the step carry over, so minute 59 plus one gives the
            // next hour.
            DateTime dt = new DateTime(Convert.ToInt16(bd.Year), Convert.ToInt16(bd.Month), Convert.ToInt16(bd.Date), Convert.ToInt16(bd.Hour), Convert.ToInt16(bd.Minutes), Convert.ToInt16(bd.Seconds));
            switch (steppertype)
            {
                case "1":
                    dt = dt.AddDays(value);
                    break;
                case "2":
                    // AddMonths clamps the day, so 31 January plus one month becomes the last day
                    // of February.
                    dt = dt.AddMonths((value));
                    break;
                case "3":
                    dt = dt.AddYears((value));
                    break;
                case "4":
                    dt = dt.AddHours((value));
                    break;
                case "5":
                    dt = dt.AddMinutes((value));
                    break;
                default:
                    dt = dt.AddSeconds(value);
                    break;
            }
            // These writes happen before the post, so bd keeps the new date even if the reply
            // cannot be parsed.
            bd.Date = dt.Day.ToString();
            bd.Month = dt.Month.ToString();
            bd.Year = dt.Year.ToString();
            bd.Hour = dt.Hour.ToString();
            bd.Minutes = dt.Minute.ToString();
            bd.Seconds = dt.Second.ToString();
            string res = clsApi.PostApijson("Horo/getbasicval", Newtonsoft.Json.JsonConvert.SerializeObject(bd), "http://horoscope-api.example/");
            // A missing key or a malformed reply is swallowed, and the charts keep showing the
            // previous data.
            try
            {
                Dictionary<string, string> basedic = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(res);
                ppos = astro.getpp(Newtonsoft.Json.JsonConvert.DeserializeObject<double[]>(basedic["ppraw"]), true);
                lstchart = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(basedic["lagnachartdetailed"]);
                // The static fields are updated as well, so other code that reads clsAstroCalc
                // sees the recomputed values.
                clsAstroCalc.pp = Newtonsoft.Json.JsonConvert.DeserializeObject<double[]>(basedic["ppraw"]);
                clsAstroCalc.ppF2 = Newtonsoft.Json.JsonConvert.DeserializeObject<double[]>(basedic["ppF2"]);
                clsAstroCalc.varga = Newtonsoft.Json.JsonConvert.DeserializeObject<int[,]>(basedic["varga"]);
                clsAstroCalc.lagnachart = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(basedic["lagnachartdetailed"]);
                clsAstroCalc.currentBirthdta = bd;
                clsAstroCalc.Tithi = Convert.ToInt32(basedic["Tithi"]);
                // addControls must run after lstchart is replaced, so the charts show the new rows.
                addControls();
            }
            catch (Exception)
            {

            }
            // Runs after both a successful update and a swallowed failure, so the loading page is
            // always hidden.
            DependencyService.Get<Interfaces.IActivityIndicator>().HideLoadingPage();
        }
        private async void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    // Only downward drags move the frame.
                    if (e.TotalY > 0)
                    {
                        await RecordPlayFrame.TranslateTo(0, e.TotalY, 250);
                        this.Verticaltransition = e.TotalY;
                    }
                    break;

                case GestureStatus.Completed:
                    // Past 75 units the frame slides down to 200 and the top popup is removed;
                    // otherwise the frame is moved to the completed event's TotalY.
                    if (Verticaltransition > 75)
                    {
                        await RecordPlayFrame.TranslateTo(0, 200, 100);
                        // Checking the stack first avoids calling PopAsync when no popup is open.
                        if (PopupNavigation.Instance.PopupStack.Any())
                            await PopupNavigation.Instance.PopAsync(true);
                    }
                    else
                    {
                        await RecordPlayFrame.TranslateTo(0, e.TotalY, 250);
                    }

                    break;
            }
        }
    }
}
