/*
 * Shows the Vimshottari periods of the loaded chart as a nine-row table of labels, one level at a
 * time: maha, antar, pratyantar or sookshma. The constructor caches the chart rows, each planet's
 * house significations and the four period arrays. PlotDasha then clears the labels, the injected
 * layouts and the highlight boxes, and draws the level chosen by currentPlottedDasha along the
 * path held in mdindex, antrindex and pantarindex. Each planet cell gets its name and colour, plus
 * star and sub lord blocks chosen by the check boxes and radio buttons. Rows whose date range
 * holds the birth date or today are highlighted, and btnNext_Click steps the path forward with
 * carry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using torsaTro.Popups;
using Xamarin.Forms;


namespace torsaTro.ContentViews
{
    public partial class DashaView : ContentView
    {
        /// <summary>
        /// Birth details of the loaded chart. Its Date, Month and Year give the first maha period's
        /// start date and the birth-date highlight.
        /// </summary>
        torsatro bd;
        // Column 0 of every level is the dasha index (0..8, see getDashaPLName), column 1 the
        // end date of the period.
        string[,] mahaDasha;
        /// <summary>
        /// Indexed [maha, antar, column], with the same two columns as mahaDasha.
        /// </summary>
        string[,,] antarDasha;
        /// <summary>
        /// Indexed [maha, antar, pratyantar, column].
        /// </summary>
        string[,,,] pratyantarDasha;
        /// <summary>
        /// Indexed [maha, antar, pratyantar, sookshma, column].
        /// </summary>
        string[,,,,] sookshamDasha;
        /// <summary>
        /// Planet number to display name. It is also the table behind the name-to-number lookup in
        /// significations.
        /// </summary>
        string[] PlNames;
        /// <summary>
        /// Lagna chart rows, each a dictionary with the keys Planets, SignLord, NakshatraLord and
        /// SubLord. A planet's row is the first one whose Planets text contains its number.
        /// </summary>
        List<Dictionary<string, string>> lst;
        /// <summary>
        /// Keyed by the planet number as text; the value is a comma-joined house list, read back by
        /// stkSignification.
        /// </summary>
        Dictionary<string, string> dictsignification;
        /// <summary>
        /// Column prefixes of the planet labels (lblMD1..lblSD9) cleared by clearAllTextBoxes.
        /// </summary>
        string[] lblnames = new string[] { "MD", "AD", "PD", "SD" };
        /// <summary>
        /// -1 draws the maha level, 0 the antar periods of mdindex, 1 the pratyantar periods of
        /// (mdindex, antrindex), and 2 the sookshma periods of (mdindex, antrindex, pantarindex).
        /// </summary>
        int currentPlottedDasha = -1;
        /// <summary>
        /// Each of mdindex, antrindex and pantarindex runs 0..8 and selects a row at its level;
        /// together they form the path into the period arrays.
        /// </summary>
        int mdindex, antrindex, pantarindex, indexDasha, sookshmantr;
        /// <summary>
        /// BoxViews that clearAllRectangle removes from mainGrid on every redraw.
        /// </summary>
        List<BoxView> lstboxview = new List<BoxView>();
        popupDashaSearch popup;
        clsPlanetIndex significations;

        /// <summary>
        /// Planet name, as shown in the table, to planet number.
        /// </summary>
        class clsPlanetIndex
        {
            /// <summary>
            /// Position in this array is the planet number.
            /// </summary>
            string[] names;
            public clsPlanetIndex(string[] names) { this.names = names; }
            /// <summary>
            /// Array.IndexOf gives -1 when the name is not in the array.
            /// </summary>
            public int getindexofPlanet(string plname) { return Array.IndexOf(names, plname); }
        }

        /// <summary>
        /// Works on the chart loaded in clsAstroCalc: the Vimshottari periods are computed from
        /// it, and the lagna chart rows give each planet's sign, star and sub lords.
        /// </summary>
        public DashaView()
        {
            // Must run first, because the plot methods below reach the XAML-named labels, stacks
            // and check boxes.
            InitializeComponent();
            bd = clsAstroCalc.currentBirthdta;
            lst = clsAstroCalc.lagnachart;
            PlNames = clsAstroCalc.getPlanetNames();
            significations = new clsPlanetIndex(PlNames);

            // House significations of each planet (index text -> "h1,h2,.."); the first house
            // is always kept, further houses only when not 0, as in HousePositions.
            var lstpp = new clsAstroCalc().getpp(clsAstroCalc.pp, true);
            dictsignification = new Dictionary<string, string>();
            // Planet numbers 0..12 each get one entry, so the keys are distinct and Add cannot
            // meet a duplicate.
            for (int a = 0; a < 13; a++)
            {
                var arr = clsSignificators.getSignificationPL(a, lstpp, 0, false);
                // For example arr = {0, 4, 0, 9} is stored as "0,4,9": the leading 0 passes on i
                // == 0, and the later 0 is dropped.
                dictsignification.Add(a.ToString(), string.Join(",", arr.Where((x, i) => i == 0 || x != 0)));
            }

            // KD_Vimshottari fills kd_Maha, kd_ANTAR, kd_Pratya and kd_Sooksh, so the four fields
            // below are read only after that call.
            AstroClass.Dasavimyogini obj = new AstroClass.Dasavimyogini(clsAstroCalc.pp, clsAstroCalc.ppF2, clsAstroCalc.varga, bd.Date, bd.Month, bd.Year, clsAstroCalc.pp[3]);
            obj.KD_Vimshottari(false, false);
            mahaDasha = obj.kd_Maha;
            antarDasha = obj.kd_ANTAR;
            pratyantarDasha = obj.kd_Pratya;
            sookshamDasha = obj.kd_Sooksh;

            // currentPlottedDasha is still -1 here, so the first draw is the maha level.
            PlotDasha();
        }

        /// <summary>
        /// Dasha index (order Ketu, Venus, Sun, Moon, Mars, Rahu, Jupiter, Saturn, Mercury) to
        /// planet number.
        /// </summary>
        int getDashaPLName(int index)
        {
            return AstroClass.Dasavimyogini.PlanetSeq[index];
        }

        /// <summary>
        /// Back to the maha dasha level: indexes to the first period, sub-level columns hidden.
        /// </summary>
        void reInitialzevales()
        {
            currentPlottedDasha = -1;
            mdindex = 0;
            antrindex = 0;
            pantarindex = 0;
            sookshmantr = 0;
            CollapsedAllCol();
            setHeading(1);
        }

        void setHeading(int level)
        {
            string[] headings = { "Maha Dasha", "Antar Dasha", "Pratyantar Dasha", "Sookshma Dasha" };
            // level runs 1..4 and picks headings[level - 1]; level 0 or 5 throws
            // IndexOutOfRangeException. Both parts are translated separately and joined by a
            // space, e.g. level 3 gives the translated "Vimshottari" plus the translated
            // "Pratyantar Dasha".
            tb.Text = clsLanguage.getLanguageString("Vimshottari") + " " + clsLanguage.getLanguageString(headings[level - 1]);
        }

        /// <summary>
        /// Hides the AD, PD and SD columns; each Plot method reopens the ones it fills.
        /// </summary>
        void CollapsedAllCol()
        {
            // A width of 0 collapses the column; the plot methods set 65 on the columns they fill.
            colAD.Width = new GridLength(0);
            colPD.Width = new GridLength(0);
            colSD.Width = new GridLength(0);
            lblHAD.IsVisible = false;
            lblHPD.IsVisible = false;
            lblHSD.IsVisible = false;
        }

        /// <summary>
        /// Resets the path to (0, 0, 0) through reInitialzevales, so drilling down from the maha
        /// view always starts at the first period. Each row starts where the row before it ended.
        /// </summary>
        void PlotMahaDasha()
        {
            reInitialzevales();
            setHeading(1);
            var array = mahaDasha;


            // The first maha period starts at the birth date, built from the birth fields joined
            // with hyphens. Every later date is the previous end date formatted dd-MM-yyyy.
            string fromdate = bd.Date + "-" + bd.Month + "-" + bd.Year;

            var count = array.GetLength(0);
            // The last row of mahaDasha is not drawn: an array of n rows fills labels 1..n-1.
            for (int i = 0; i < count - 1; i++)
            {

                var plindex = getDashaPLName(Convert.ToInt16(array[i, 0]));

                // Sets the MD label's name and colour. Through PlotNLSL it also adds the star and
                // sub lord block to stakMD(i+1).
                FindtbAndSetText("MD" + (i + 1).ToString(), GetPlnameWithSignification(plindex, "stakMD" + (i + 1).ToString()), true,true);

                FindtbAndSetText("Start" + (i + 1).ToString(), fromdate);

                // The stored end date is parsed with Convert.ToDateTime, then reformatted so
                // HeighlightDOB and HeighlightCurrent can parse it back with a fixed format.
                var todate = Convert.ToDateTime(array[i, 1]).ToString("dd-MM-yyyy");

                HeighlightDOB(fromdate, todate, i + 1);
                HeighlightCurrent(fromdate, todate, i + 1);
                FindtbAndSetText("End" + (i + 1).ToString(), todate);
                fromdate = todate;
            }
        }


        /// <summary>
        /// index is the maha row. Every row repeats that maha planet in the MD column and lists one
        /// antar period of it in the AD column.
        /// </summary>
        void PlotAntarDasha(int index)
        {
            lblHAD.IsVisible = true;
            colAD.Width = new GridLength(65);
            setHeading(2);
            var array = antarDasha;
            var count = array.GetLength(1);

            var plindexMD = getDashaPLName(Convert.ToInt16(mahaDasha[index, 0]));

            // The first antar starts at the end of the previous maha row; e.g. index 2 starts at
            // mahaDasha[1, 1]. For index 0 the start shows "-", which the highlight code reads as
            // DateTime.MinValue.
            var fromdate = (index == 0) ? "-" : Convert.ToDateTime(mahaDasha[index - 1, 1]).ToString("dd-MM-yyyy");

            for (int i = 0; i < count; i++)
            {

                FindtbAndSetText("MD" + (i + 1).ToString(), GetPlnameWithSignification(plindexMD, "stakMD" + (i + 1).ToString()), true,true);

                var plindex = getDashaPLName(Convert.ToInt16(array[index, i, 0]));

                FindtbAndSetText("AD" + (i + 1).ToString(), GetPlnameWithSignification(plindex, "stakAD" + (i + 1).ToString()), true,true);

                FindtbAndSetText("Start" + (i + 1).ToString(), fromdate);

                var todate = Convert.ToDateTime(array[index, i, 1]).ToString("dd-MM-yyyy");

                HeighlightDOB(fromdate, todate, i + 1);
                HeighlightCurrent(fromdate, todate, i + 1);

                FindtbAndSetText("End" + (i + 1).ToString(), todate);

                fromdate = todate;
            }
        }
        /// <summary>
        /// Reads its path from mdindex and antrindex, shows the fixed maha and antar planets on
        /// every row, and lists the pratyantar periods in the PD column.
        /// </summary>
        void PlotPrtyAntarDasha(int index)
        {
            lblHAD.IsVisible = true;
            lblHPD.IsVisible = true;
            colAD.Width = new GridLength(65);
            colPD.Width = new GridLength(65);
            setHeading(3);
            var prtyantaDasha = pratyantarDasha;
            var count = prtyantaDasha.GetLength(1);

            var plindexMD = getDashaPLName(Convert.ToInt16(mahaDasha[mdindex, 0]));
            var plindexAD = getDashaPLName(Convert.ToInt16(antarDasha[mdindex, antrindex, 0]));

            // The first pratyantar starts at the end of the previous antar in the same maha. When
            // antrindex is 0 the start shows "-" whatever mdindex is.
            var fromdate = (antrindex == 0) ? "-" : Convert.ToDateTime(antarDasha[mdindex, antrindex - 1, 1]).ToString("dd-MM-yyyy");
            for (int i = 0; i < count; i++)
            {

                FindtbAndSetText("MD" + (i + 1).ToString(), GetPlnameWithSignification(plindexMD, "stakMD" + (i + 1).ToString()), true,true);
                FindtbAndSetText("AD" + (i + 1).ToString(), GetPlnameWithSignification(plindexAD, "stakAD" + (i + 1).ToString()), true,true);

                var plindex = getDashaPLName(Convert.ToInt16(prtyantaDasha[mdindex, antrindex, i, 0]));

                FindtbAndSetText("PD" + (i + 1).ToString(), GetPlnameWithSignification(plindex, "stakPD" + (i + 1).ToString()), true,true);

                FindtbAndSetText("Start" + (i + 1).ToString(), fromdate);

                var todate = Convert.ToDateTime(prtyantaDasha[mdindex, antrindex, i, 1]).ToString("dd-MM-yyyy");

                HeighlightDOB(fromdate, todate, i + 1);
                HeighlightCurrent(fromdate, todate, i + 1);

                FindtbAndSetText("End" + (i + 1).ToString(), todate);


                fromdate = todate;
            }
        }
        /// <summary>
        /// Fixes the maha, antar and pratyantar planets from the three path indices, and lists the
        /// sookshma periods of that pratyantar in the SD column.
        /// </summary>
        void PlotSooksham(int index)
        {
            lblHAD.IsVisible = true;
            lblHPD.IsVisible = true;
            lblHSD.IsVisible = true;
            colAD.Width = new GridLength(65);
            colPD.Width = new GridLength(65);
            colSD.Width = new GridLength(65);
            setHeading(4);
            var sookshamDest = sookshamDasha;
            var count = sookshamDest.GetLength(1);

            var plindexMD = getDashaPLName(Convert.ToInt16(mahaDasha[mdindex, 0]));
            var plindexAD = getDashaPLName(Convert.ToInt16(antarDasha[mdindex, antrindex, 0]));

            var plindexPD = getDashaPLName(Convert.ToInt16(pratyantarDasha[mdindex, antrindex, pantarindex, 0]));

            // The start is the end of the previous pratyantar row. When pantarindex is 0 it is
            // "-", as at the other levels.
            var fromdate = (pantarindex == 0) ? "-" : Convert.ToDateTime(pratyantarDasha[mdindex, antrindex, pantarindex - 1, 1]).ToString("dd-MM-yyyy");

            for (int i = 0; i < count; i++)
            {

                FindtbAndSetText("MD" + (i + 1).ToString(), GetPlnameWithSignification(plindexMD, "stakMD" + (i + 1).ToString()), true,true);
                FindtbAndSetText("AD" + (i + 1).ToString(), GetPlnameWithSignification(plindexAD, "stakAD" + (i + 1).ToString()), true,true);
                FindtbAndSetText("PD" + (i + 1).ToString(), GetPlnameWithSignification(plindexPD, "stakPD" + (i + 1).ToString()), true,true);

                var plindex = getDashaPLName(Convert.ToInt16(sookshamDest[mdindex, antrindex, pantarindex, i, 0]));

                FindtbAndSetText("SD" + (i + 1).ToString(), GetPlnameWithSignification(plindex, "stakSD" + (i + 1).ToString()), true,true);

                FindtbAndSetText("Start" + (i + 1).ToString(), fromdate);

                var todate = Convert.ToDateTime(sookshamDest[mdindex, antrindex, pantarindex, i, 1]).ToString("dd-MM-yyyy");

                HeighlightDOB(fromdate, todate, i + 1);
                HeighlightCurrent(fromdate, todate, i + 1);

                FindtbAndSetText("End" + (i + 1).ToString(), todate);


                fromdate = todate;
            }
        }


        /// <summary>
        /// Both bounds are parsed back from their dd-MM-yyyy text at midnight. A "-" start becomes
        /// DateTime.MinValue, so that row matches any date up to its end.
        /// </summary>
        void HeighlightDOB(string tbStart, string tbEnd, int i)
        {

            var nowdate = System.DateTime.Now;

            var tbStartDate = tbStart == "-" ? System.DateTime.MinValue : clsGen.converttoDatetime(tbStart, "0:0:0");
            var tbEndDate = clsGen.converttoDatetime(tbEnd,"0:0:0");

            // The birth date is rebuilt from the birth fields as year, month, day. The row that
            // contains it gets the birth highlight rectangle.
            if (clsGen.dateFallsBetween(new System.DateTime(Convert.ToInt16(bd.Year), Convert.ToInt16(bd.Month), Convert.ToInt16(bd.Date)),tbStartDate, tbEndDate))
            {
                addremoveRectangle(i, false);
            }

            // Today is turned into text and parsed back to drop the time of day, so it compares as
            // a plain date against the midnight bounds.
            if (clsGen.dateFallsBetween(clsGen.converttoDatetime(nowdate.ToString("dd-MM-yyyy"),"0:0:0"),tbStartDate, tbEndDate))
            {
                addremoveRectangle(i, "heightlightrect1", false);
            }
        }

        /// <summary>
        /// Highlights row i with "heightlightrect1" when today lies in the row's range, using the
        /// same parsing and "-" rule as HeighlightDOB.
        /// </summary>
        void HeighlightCurrent(string tbStart, string tbEnd, int i)
        {

            var nowdate = System.DateTime.Now;

            var tbStartDate = tbStart == "-" ? System.DateTime.MinValue : clsGen.converttoDatetime(tbStart,"0:0:0");
            var tbEndDate = clsGen.converttoDatetime(tbEnd, "0:0:0");

            if (clsGen.dateFallsBetween(clsGen.converttoDatetime(nowdate.ToString("dd-MM-yyyy"),"0:0:0"), tbStartDate, tbEndDate))
            {
                addremoveRectangle(i, "heightlightrect1", false);
            }

        }

        /// <summary>
        /// Clearing must come first. The plot methods append layouts to the row stacks and add
        /// highlights, so without ClearstackChilderns every redraw would stack another lord block
        /// under the last one.
        /// </summary>
        void PlotDasha()
        {
            clearAllTextBoxes();
            ClearstackChilderns();
            clearAllRectangle();
            CollapsedAllCol();

            if (currentPlottedDasha == 0)
                PlotAntarDasha(mdindex);
            else if (currentPlottedDasha == 1)
                PlotPrtyAntarDasha(antrindex);
            else if (currentPlottedDasha == 2)
                PlotSooksham(pantarindex);
            else 
                PlotMahaDasha();
        }


        /// <summary>
        /// Plain-text overload, used for the start and end dates and for blanking labels. The
        /// padding is set again on every call.
        /// </summary>
        void FindtbAndSetText(string postfix,string text)
        {
            //find the named label and set the text to it.
            var lbl = (Label)FindByName("lbl" + postfix);
            lbl.Text = text;
            lbl.Padding =new Thickness(5);
        }

        /// <summary>
        /// text[0] is the shown name and text[1] the planet number used for the colour. The colour
        /// changes only when addcolor is true and text[1] is non-empty; otherwise the label keeps
        /// its current colour.
        /// </summary>
        void FindtbAndSetText(string postfix, string[] text,bool addcolor,bool blnbold=false)
        {
            //find the named label and set the text to it.
            var lbl = (Label)FindByName("lbl" + postfix);
            lbl.Text = text[0];
            lbl.Padding = new Thickness(5);
            if (addcolor && !string.IsNullOrEmpty(text[1]))
            {
                lbl.TextColor = clsGen.getPlanetColor(text[1]);
            }
        }

        /// <summary>
        /// Blanks only the planet labels of rows 1..9 in each column. The Start and End labels are
        /// overwritten row by row by the level being drawn.
        /// </summary>
        void clearAllTextBoxes()
        {
            for (int j = 0; j < 4; j++)
            {
                var prefix = lblnames[j];
                for (int i = 1; i < 10; i++)
                {
                    FindtbAndSetText(prefix + i.ToString(), "");
                }
            }

        }

        /// <summary>
        /// Works like an odometer whose digits run 0..8 at the current level. At the sookshma level
        /// (3, 8, 8) carries to (4, 0, 0), and (8, 8, 8) wraps to (0, 0, 0). At the maha level (-1)
        /// none of the branches runs, so the click only redraws.
        /// </summary>
        void btnNext_Click(System.Object sender, System.EventArgs e)
        {
            if (currentPlottedDasha < 3)
            {
                if (currentPlottedDasha == 2)
                {
                    if (pantarindex < 8)
                        pantarindex++;
                    else if (antrindex < 8)
                    {
                        antrindex++;
                        pantarindex = 0;
                    }
                    else if (mdindex < 8)
                    {
                        mdindex++;
                        antrindex = 0;
                        pantarindex = 0;
                    }
                    else
                    {
                        mdindex = 0;
                        antrindex = 0;
                        pantarindex = 0;
                    }
                }
                if (currentPlottedDasha == 1)
                {
                    if (antrindex < 8)
                        antrindex++;
                    else if (mdindex < 8)
                    {
                        mdindex++;
                        antrindex = 0;
                    }
                    else
                    {
                        antrindex = 0;
                        mdindex = 0;
                    }
                }
                if (currentPlottedDasha == 0)
                {
                    if (mdindex < 8)
                        mdindex++;
                    else
                        mdindex = 0;
                }
                PlotDasha();
            }
        }

        /// <summary>
        /// Finds the planet's chart row and passes its nakshatra and sub lords to PlotNLSL, which
        /// adds the block to stackname. It returns the display name and the number text that
        /// FindtbAndSetText uses for the colour.
        /// </summary>
        string[] GetPlnameWithSignification(int plname, string stackname)
        {
            string[] value = new string[2];
            var d1 = lst.FirstOrDefault(x => x["Planets"] != null && x["Planets"].Contains(plname.ToString()));

            // The lord columns hold planet numbers as text, converted here for PlotNLSL.
            var nl = Convert.ToInt16(d1["NakshatraLord"]);
            var sl = Convert.ToInt16(d1["SubLord"]);
            PlotNLSL(plname, nl, sl, stackname);
            value[0] = PlNames[plname];
            value[1] = plname.ToString();
            return value;
        }

        /// <summary>
        /// Name-based variant: it maps the name back to a planet number (-1 when unknown), adds the
        /// same block and returns the name unchanged.
        /// </summary>
        string GetPlnameWithSignification(string plname, string stackname)
        {
            var plindex = significations.getindexofPlanet(plname);
            var d1 = lst.FirstOrDefault(x => x["Planets"] != null && x["Planets"].Contains(plindex.ToString()));
            var nl = Convert.ToInt16(d1["NakshatraLord"]);
            var sl = Convert.ToInt16(d1["SubLord"]);

            PlotNLSL(plindex, nl, sl, stackname);

            return plname;
        }

        /// <summary>
        /// chkboxsign alone adds the planet's own significations. chkboxSPS alone adds NL and SL
        /// labels. Both together add NL and SL, each with its own lord's significations. With
        /// neither checked nothing is added. rbtnSPS lays NL and SL side by side; otherwise the KP
        /// grid is used.
        /// </summary>
        void PlotNLSL(int plindex, int nl, int sl, string stackname)
        {
            // add the text boxex to display NL,SL 
            var ctrl = (StackLayout)FindByName(stackname);

            Label tbNL = getnewtextbox("NL: " + clsGen.getPlnetLangwise(nl), false);


            if (chkboxsign.IsChecked)
            {
                ctrl.Children.Add(stkSignification(plindex, false));

                // if signification show then don't show sl
            }
            if (!chkboxsign.IsChecked && chkboxSPS.IsChecked)
            {
                Label tbSL = getnewtextbox("SL: " + clsGen.getPlnetLangwise(sl), true);

                if (rbtnSPS.IsChecked)
                {
                    var stknl = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    // true.ToString() gives "True". This marks the layout for removal by
                    // ClearstackChilderns on the next redraw.
                    stknl.ClassId = true.ToString();
                    var stack = stknl;
                    // add NL and signification
                    stack.Children.Add(tbNL);

                    //seperator
                    BoxView boxView = new BoxView
                    {
                        Color = Color.LightGray,
                        WidthRequest = 0.5,
                        Margin = new Thickness(5, 0, 0, 0)
                    };
                    // A 0.5-wide light gray bar separates the NL block from the SL block.
                    stack.Children.Add(boxView);

                    //add SL and signification
                    stack.Children.Add(tbSL);

                    ctrl.Children.Add(stack);
                }
                else
                {
                    // if show as KP is select show nl with in sl

                    ctrl.Children.Add(getKPStackLayout(tbNL, plindex, false));
                }
            }
            if (chkboxsign.IsChecked && chkboxSPS.IsChecked)
            {
                if (rbtnSPS.IsChecked)
                {



                    // Same side-by-side layout as above, except NL and SL become columns, each
                    // showing that lord's significations aligned right.
                    var stknl = new StackLayout() { Orientation = StackOrientation.Horizontal };
                    stknl.ClassId = true.ToString();
                    var stack = stknl;

                    // add NL and signification
                    var stknl1 = new StackLayout();
                    stknl1.Children.Add(getnewtextbox("NL: " + clsGen.getPlnetLangwise(nl), false));
                    stknl1.Children.Add(stkSignification(nl, true));

                    stack.Children.Add(stknl1);

                    //seperator
                    BoxView boxView = new BoxView
                    {
                        Color = Color.LightGray,
                        WidthRequest = 0.5,
                        Margin = new Thickness(5, 0, 0, 0)
                    };
                    stack.Children.Add(boxView);

                    //add SL and signification
                    var stksl = new StackLayout()
                    {
                        Margin = new Thickness(5, 0, 0, 0)
                    };
                    stksl.Children.Add(getnewtextbox("SL: " + clsGen.getPlnetLangwise(sl), false));
                    stksl.Children.Add(stkSignification(sl, true));

                    stack.Children.Add(stksl);

                    ctrl.Children.Add(stack);
                }
                else
                {
                    // if show as KP is select show nl with in sl
                    ctrl.Children.Add(getKPStackLayout(tbNL, plindex, true, nl));
                }
            }
        }

        /// <summary>
        /// Builds a 2x2 grid. The top-left cell holds the NL label, with the nakshatra lord's
        /// significations when showSignification is true. The other three cells hold the planet's
        /// sign lord, nakshatra lord and sub lord blocks from getRLNLSL.
        /// </summary>
        StackLayout getKPStackLayout(Label tbNL, int plindex, bool showSignification, int nl = -1)
        {

            // This local list shadows the chart field and holds exactly three blocks in the order
            // sign lord, nakshatra lord, sub lord.
            var lst = getRLNLSL(plindex, showSignification);

            StackLayout parentstacK = new StackLayout();

            parentstacK.ClassId = true.ToString();

            Grid kpgrid = new Grid();
            kpgrid.RowDefinitions.Add(new RowDefinition());
            kpgrid.RowDefinitions.Add(new RowDefinition());
            kpgrid.ColumnDefinitions.Add(new ColumnDefinition());
            kpgrid.ColumnDefinitions.Add(new ColumnDefinition());

            if (!showSignification)
            {
                // Added without Grid.SetRow or SetColumn, so it lands in row 0, column 0.
                kpgrid.Children.Add(tbNL);
            }
            else
            {
                var stek1 = new StackLayout();
                stek1.Children.Add(tbNL);
                stek1.Children.Add(stkSignification(nl, false));
                kpgrid.Children.Add(stek1);
            }

            AddChilderntoGrid(lst[0], 0, 1, kpgrid);
            AddChilderntoGrid(lst[1], 1, 0, kpgrid);
            AddChilderntoGrid(lst[2], 1, 1, kpgrid);

            parentstacK.Children.Add(kpgrid);
            return parentstacK;
        }

        /// <summary>
        /// Row and column are always set. The spans are applied only when Span is true, so rowspan
        /// and colspan are ignored otherwise.
        /// </summary>
        void AddChilderntoGrid(Xamarin.Forms.Layout ctrl, int row, int column, Grid grid, bool Span = false, int rowspan = 1, int colspan = 1)
        {
            // Add ctrl to grid
            Grid.SetRow(ctrl, row);
            Grid.SetColumn(ctrl, column);
            if (Span)
            {
                Grid.SetRowSpan(ctrl, rowspan);
                Grid.SetColumnSpan(ctrl, colspan);
            }
            grid.Children.Add(ctrl);

        }

        /// <summary>
        /// Reads SignLord, NakshatraLord and SubLord from val's chart row and builds one block per
        /// lord. Each block is a caption plus the planet name coloured by that name, followed by
        /// the lord's significations when addsignification is true.
        /// </summary>
        List<StackLayout> getRLNLSL(int val, bool addsignification)
        {
            List<StackLayout> lst1 = new List<StackLayout>();

            // Display RL convert to RL,NL,SL and Signification
            var d1 = lst.FirstOrDefault(x => x["Planets"] != null && x["Planets"].Contains(val.ToString()));
            Label[] lblvalue = new Label[3];

            string[] text = new string[] { "NL-RL : ", "NL-NL : ", "NL-SL : " };
            int[] values = new int[] {
                                    Convert.ToInt16(d1["SignLord"]),
                                    Convert.ToInt16(d1["NakshatraLord"]),
                                    Convert.ToInt16(d1["SubLord"])
                                };
            
            var plname1 = clsGen.getPlnetLangwise(values[0]);
            var plname2 = clsGen.getPlnetLangwise(values[1]);
            var plname3 = clsGen.getPlnetLangwise(values[2]);

            lblvalue[0] = new Label { Text = plname1, TextColor = clsGen.getPlanetColor(plname1) };
            lblvalue[1] = new Label { Text = plname2, TextColor = clsGen.getPlanetColor(plname2) };
            lblvalue[2] = new Label { Text = plname3, TextColor = clsGen.getPlanetColor(plname3) };
            
            for (int i = 0; i < lblvalue.Count(); i++)
            {
                var st = new StackLayout();
                var stk2 = new StackLayout() { Orientation = StackOrientation.Horizontal, Margin = new Thickness(2) };
                var stk = stk2;

                stk.Children.Add(new Label { Text = text[i] });
                stk.Children.Add(lblvalue[i]);
                st.Children.Add(stk);
                if (addsignification)
                {
                    st.Children.Add(stkSignification(values[i], true));
                }
                lst1.Add(st);
            }
            return lst1;
        }

        /// <summary>
        /// Turns the stored house list into a row of labels. "0,4,9" becomes "+0", ",", "4", ",",
        /// "9". The -5 right margins pull the pieces together, and blnshowright aligns the row and
        /// its labels to the end.
        /// </summary>
        StackLayout stkSignification(int plindex, bool blnshowright)
        {
            var stnolyr = new StackLayout { Orientation = StackOrientation.Horizontal };
            stnolyr.ClassId = true.ToString();
            stnolyr.HorizontalOptions = (blnshowright ? LayoutOptions.End : LayoutOptions.Start);
            var stno = stnolyr;

            if (blnshowright)
                stno.Margin = new Thickness(0, 0, 0, 0);

            Label lblno;
            var value = dictsignification.FirstOrDefault(x => x.Key == plindex.ToString());

            var sp = value.Value.Split(',');

            var i = 0;
            foreach (var val in sp)
            {


                lblno = new Label { Text = (i == 0) ? "+" + val : val };
                lblno.HorizontalOptions = (blnshowright ? LayoutOptions.End : LayoutOptions.Start);
                lblno.Margin = new Thickness(0, 0, -5, 0);
                var num = Convert.ToInt16(System.Text.RegularExpressions.Regex.Match(val, @"\d+").Value);

                stno.Children.Add(lblno);

                // No comma is added after the last house.
                if (sp.Count() - 1 != i)
                {
                    lblno = new Label { Text = ",", Margin = new Thickness(0, 0, -5, 0) };
                    stno.Children.Add(lblno);

                }
                i++;
            }

            return stno;
        }

        /// <summary>
        /// Looks only at StackLayouts directly in mainGrid and their direct StackLayout children,
        /// removing those whose ClassId parses as true. The ToList copies make the removal during
        /// enumeration allowed. Any such child with a ClassId must hold "True" or "False", or
        /// Convert.ToBoolean throws.
        /// </summary>
        void ClearstackChilderns()
        {
            var stackList = mainGrid.Children.OfType<StackLayout>().ToList();
            foreach (var stk in stackList)
            {
                foreach (var stack in stk.Children.OfType<StackLayout>().ToList())
                {
                    if (stack.ClassId != null && Convert.ToBoolean(stack.ClassId.ToString()))
                    {
                        stk.Children.Remove(stack);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a small centred label of font size 11. With admargin it gets a left margin of 5
        /// and 2 on the other sides.
        /// </summary>
        Label getnewtextbox(string text, bool admargin=false)
        {
            var tbYOGA = new Label
            {
                FontSize = 11,
                Text = text,
                HorizontalTextAlignment = TextAlignment.Center
            };
            
            if (admargin)
            {
                tbYOGA.Margin = new Thickness(5,2,2,2);
            }
            return tbYOGA;
        }

        string getToolTipString(string plname)
        {
            return "";
        }

        /// <summary>
        /// The style radio buttons matter only while star and sub lords are shown, so they are
        /// enabled to match before the redraw.
        /// </summary>
        void chkboxSPS_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            var ischecked = chkboxSPS.IsChecked;

            rbtnSPS.IsEnabled = ischecked;
            rbtnKP.IsEnabled = ischecked;
            PlotDasha();
        }

        void sub_ApplySetting(System.Object sEnder, System.EventArgs e)
        {
        }

        void rbtnSPS_Checked(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            // The style applies only when star/sub lords are shown, so only then is it redrawn.
            if (chkboxSPS.IsChecked)
                PlotDasha();
        }

        /// <summary>
        /// Same rule as rbtnSPS_Checked.
        /// </summary>
        void rbtnKP_Checked(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            if (chkboxSPS.IsChecked)
                PlotDasha();
        }

        /// <summary>
        /// Picks the deepest level whose leading arguments are all non-negative. (2, 5) takes the
        /// two-index antar branch with its flag true, while (2, -1, 3) falls through to the maha
        /// branch, because a -1 stops the later arguments from counting.
        /// </summary>
        void searchbyPL(int plindex1 = -1, int plindex2 = -1, int plindex3 = -1, int plindex4=-1)
        {
            CollapsedAllCol();
            if (plindex1 >= 0 && plindex2 >= 0 && plindex3 >= 0 && plindex4 >= 0)
            {
                clearAllTextBoxes();
                PlotSooksham(plindex1, plindex2, plindex3,plindex4);
            }
            else
            if (plindex1 >= 0 && plindex2 >= 0 && plindex3 >= 0)
            {
                clearAllTextBoxes();
                PlotPrtyAntarDasha(plindex1, plindex2, plindex3);
            }
            else if (plindex1 >= 0 && plindex2 >= 0)
            {
                clearAllTextBoxes();
                PlotAntarDasha(plindex1, plindex2, true);
            }
            else if (plindex1 >= 0)
            {
                clearAllTextBoxes();
                PlotMahaDasha(plindex1);
            }
        }

        /// <summary>
        /// Besides the listed boxes, both highlight kinds, the birth one and "heightlightrect1",
        /// are removed through the remove flag.
        /// </summary>
        void clearAllRectangle()
        {
            foreach (var box in lstboxview)
            {
                mainGrid.Children.Remove(box);
            }
            addremoveRectangle(0, true);
            addremoveRectangle(0, "heightlightrect1", true);
        }

        /// <summary>
        /// At the maha level the dates are read back from the Start and End labels, and only the
        /// first row whose range holds dt is highlighted. The other levels drop the injected
        /// layouts and search within the level that is shown.
        /// </summary>
        void searchbyDate(DateTime dt)
        {
            clearAllRectangle();
            CollapsedAllCol();
            if (currentPlottedDasha == -1)
            {
                for (int i = 1; i < 10; i++)
                {
                    var tbstart = (Label)FindByName("lblStart" + i.ToString());
                    var tbend = (Label)FindByName("lblEnd" + i.ToString());
                    // A "-" start is open-ended, as in HeighlightDOB, so the first row matches any
                    // date up to its end.
                    var startDate = tbstart.Text=="-" ? System.DateTime.MinValue : clsGen.converttoDatetime(tbstart.Text,"0:0:0");
                    var endDate = clsGen.converttoDatetime(tbend.Text,"0:0:0");

                    if (clsGen.dateFallsBetween(dt, startDate, endDate))
                    {

                        highlightRow(i);
                        break;
                    }
                }
            }
            else if (currentPlottedDasha == 0)
            {
                ClearstackChilderns();
                findantarDasha(dt);
            }
            else if (currentPlottedDasha == 1)
            {
                ClearstackChilderns();
                FindPrtyAntarDasha(dt, false);
            }
            else if (currentPlottedDasha == 2)
            {
                ClearstackChilderns();
                findSooksham(dt);

            }
        }
    }
}
