/*
 * Builds a chart page from the shared clsAstroCalc.lagnachart list. It shows one chart control
 * picked by clsAppSettings.ChartStyle, two twelve-cell rings of sign numbers and planet labels,
 * and a details grid. The rings start from the signs of the entries whose Planets is "1" and "2",
 * and the grid has rows for the first list entry and those two. The constructor loads the name
 * arrays once, and setData does all the building. setData runs on the first OnAppearing and again
 * from Quickshow_ChangeData. Each rebuild clears the chart grid, ring cells and detail rows before
 * adding, so repeated calls replace content.
 */
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static torsaTro.Gen_Classes.clsGen;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgSudarshanChakra : ContentPage
    {
        /// <summary>
        /// Guards OnAppearing so the page is built only on its first appearance; coming back to the
        /// page keeps the existing content, and later refreshes come through Quickshow_ChangeData.
        /// </summary>
        public bool appear = false;
        /// <summary>
        /// Lookup tables indexed by the numeric strings in chart entries: arrplanets
        /// (getPlanetNames(true)) for ring labels, arrplFull for the details grid, arrRashi for
        /// signs and arrnak for nakshatras.
        /// </summary>
        string[] arrplanets, arrRashi, arrnak, arrplFull;
        public pgSudarshanChakra()
        {
            InitializeComponent();
            arrplanets = clsAstroCalc.getPlanetNames(true);
            arrRashi = clsAstroCalc.getRashiNames(true);
            arrnak = clsAstroCalc.getNakNamesFull();
            arrplFull = clsAstroCalc.getPlanetNames();
            clsGen.CurrentPage = "pgSudarshanChakra";

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (appear == false)
            {
                setData();
                appear = true;
            }
        }
        public void setData()
        {
            // The two diagonals are stretched to the grid's current size so that they cross from
            // corner to corner over the whole chart; their Aspect Fill keeps them so before the
            // grid has been laid out, while Height and Width are still -1.
            double hgt = SunchartGrid.Height;
            double wd = SunchartGrid.Width;
            line1.Y2 = hgt;
            line1.X2 = wd;
            line2.X2 = wd;
            line2.Y1 = hgt;
            string sign = "";
            List<Dictionary<string, string>> lst = clsAstroCalc.lagnachart;
            gridLagnaChart.Children.Clear();
            var hgt2 = gridLagnaChart.Height;
            var wd2 = gridLagnaChart.Width;
            // Precondition: lst must be non-empty and hold entries whose Planets is "1" and "2";
            // otherwise lst[0] throws, or FirstOrDefault returns null and the Rashi reads below
            // throw a NullReferenceException.
            var dictlagna = lst[0];
            var suchartaria = lst.FirstOrDefault(x => x["Planets"] == "2");
            var moonchartaria = lst.FirstOrDefault(x => x["Planets"] == "1");

            if (torsaTro.Models.clsAppSettings.ChartStyle == Models.chartstyle.North)
            {
                var chartnorth1 = new ContentViews.NorthChartSudarshan(lst, Convert.ToInt32(dictlagna["Rashi"]) + 1, sign, false, wd2, wd2, Tooltype.lagnachart, true, false);
                gridLagnaChart.Children.Add(chartnorth1);
            }
            else if (torsaTro.Models.clsAppSettings.ChartStyle == torsaTro.Models.chartstyle.South)
            {
                var chartnorth1 = new ContentViews.SouthChart(lst, sign, Tooltype.lagnachart, true);
                gridLagnaChart.Children.Add(chartnorth1);
            }
            else if (torsaTro.Models.clsAppSettings.ChartStyle == torsaTro.Models.chartstyle.Bangla)
            {
                gridLagnaChart.Children.Add(new ContentViews.BanglaChart(lst, sign, Tooltype.lagnachart));
            }
            // Stored Rashi values are 0-based, so +1 gives the sign number 1–12, e.g. Rashi "11"
            // becomes 12. The "SR" labels and "S" cells start from entry "1"'s sign, the "MR"
            // labels and "M" cells from entry "2"'s.
            int startingindex = Convert.ToInt32(suchartaria["Rashi"]) + 1;
            int startingindex2 = Convert.ToInt32(moonchartaria["Rashi"]) + 1;
            SetRashinos("SR", startingindex2);
            SetRashinos("MR", startingindex);
            setData(lst, startingindex, "M");
            setData(lst, startingindex2, "S");

            // Rows 1–3 sit under the header row 0. The last argument is the index into arrplFull
            // and the planet colour for that row. Rows of an earlier run are removed first, so a
            // Quickshow rebuild does not stack a second set of labels.
            foreach (var v in griddetails.Children.Where(x => Grid.GetRow(x) > 0).ToList()) griddetails.Children.Remove(v);
            setDetailsofPlanets(1, dictlagna, 0);
            setDetailsofPlanets(2, moonchartaria, 1);
            setDetailsofPlanets(3, suchartaria, 2);
        }

        private void setDetailsofPlanets(int row, Dictionary<string, string> dict, int plno)
        {
            // Header labels are reset on every row call with the same strings, so they follow the
            // current language after each rebuild.
            lbl1.Text = clsLanguage.getLanguageString("Pl");
            lbl2.Text = clsLanguage.getLanguageString("Rashi");
            lbl3.Text = clsLanguage.getLanguageString("RL");
            lbl4.Text = clsLanguage.getLanguageString("D:M:S");
            lbl6.Text = clsLanguage.getLanguageString("SL");
            lbl5.Text = clsLanguage.getLanguageString("Nak");
            lbl7.Text = clsLanguage.getLanguageString("NL");

            var nak = dict["Nakshatra"];
            var NakLord = dict["NakshatraLord"];
            var signLord = dict["SignLord"];
            var RL = dict["RL"];
            // Name and colour come from plno, not from the entry's own Planets value, so the
            // caller must pass the matching index.
            var lbl = new Label() { Text = arrplFull[plno] };
            lbl.TextColor = clsGen.getPlanetColor(plno);
            addLabeltoGrid(lbl, row, 0);
            // Index fields are parsed with Convert.ToInt32, so a non-numeric value throws
            // FormatException and one past the array end throws IndexOutOfRangeException, leaving
            // the row partly filled.
            addLabeltoGrid(new Label() { Text = arrRashi[Convert.ToInt32(dict["Rashi"])] }, row, 1);
            addLabeltoGrid(new Label() { Text = arrplFull[Convert.ToInt32(RL)] }, row, 2);
            addLabeltoGrid(new Label() { Text = dict["Degree"] }, row, 3);

            var lblSL = new Label() { Text = arrplFull[Convert.ToInt32(signLord)] };
            lblSL.TextColor = clsGen.getPlanetColor(signLord);
            addLabeltoGrid(lblSL, row, 4);
            // Shows the nakshatra name and pada joined by a hyphen, e.g. name-3.
            addLabeltoGrid(new Label() { Text = arrnak[Convert.ToInt32(nak)] + "-" + dict["Pad"] }, row, 5);

            var lblNL = new Label() { Text = arrplFull[Convert.ToInt32(NakLord)] };
            lblNL.TextColor = clsGen.getPlanetColor(NakLord);

            addLabeltoGrid(lblNL, row, 6);


        }

        private void addLabeltoGrid(Label lbl, int row, int col)
        {
            Grid.SetColumn(lbl, col);
            Grid.SetRow(lbl, row);
            griddetails.Children.Add(lbl);
        }

        /// <summary>
        /// Writes twelve consecutive sign numbers into labels named "lbl"+prefix+1..12, wrapping
        /// after 12: starting at 11 gives 11, 12, 1, 2 … 10. If a label is missing, the cast yields
        /// null and setting Text throws; the empty catch then leaves the remaining labels
        /// unchanged.
        /// </summary>
        private void SetRashinos(String lblprefix, int rashino)
        {
            try
            {
                for (int i = 1; i <= 12; i++)
                {
                    if (rashino > 12)
                    {
                        rashino -= 12;
                    }
                    ((Label)FindByName("lbl" + lblprefix + i.ToString())).Text = rashino.ToString();
                    rashino++;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Walks signs in the same wrapped order as SetRashinos, so cell i lists the planets in the
        /// sign whose number the matching label shows; subtracting 1 converts back to the stored
        /// 0-based Rashi.
        /// </summary>
        private void setData(List<Dictionary<string, string>> lst, int staringindex, String flexprefix)
        {
            int totalcnt = lst.Count;
            for (int i = 1; i <= 12; i++)
            {
                if (staringindex > 12)
                {
                    staringindex = staringindex - 12;
                }
                var xx = lst.Where(px => px["Rashi"] == (staringindex - 1).ToString()).ToList();
                var lstplanets = new List<string>();
                xx.ForEach(xp =>
                {
                    lstplanets.Add(xp["Planets"]);
                });
                // Remove drops only the first "0", keeping entry "0" out of the cells.
                if (lstplanets.Contains("0"))
                {
                    lstplanets.Remove("0");
                }
                // A missing layout yields null here and Clear throws, as no catch surrounds this
                // loop.
                var flx = ((FlexLayout)FindByName("flx" + flexprefix + i.ToString()));
                flx.Children.Clear();
                foreach (var x in lstplanets)
                {
                    // Codes 10, 11 and 12 get no label in the cells.
                    if ((x == "10") || (x == "12") || (x == "11")) { continue; }
                    var lbl = new Label() { Text = arrplanets[Convert.ToInt16(x)] };
                    lbl.TextColor = clsGen.getPlanetColor(x);
                    // ClassId and StyleId tag each label as placed by this method and carry its
                    // planet code.
                    lbl.ClassId = "Rem";
                    lbl.StyleId = x;
                    lbl.Margin = new Thickness(2, 0);
                    flx.Children.Add(lbl);
                }

                staringindex++;
            }
        }

        /// <summary>
        /// Rebuilds the whole page, relying on the clearing done inside setData to avoid
        /// duplicates.
        /// </summary>
        private void Quickshow_ChangeData(object sender, EventArgs e)
        {
            setData();
        }
    }
}
