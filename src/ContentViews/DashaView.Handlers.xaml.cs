/*
 * Builds the rows of a dasha table at four nested levels (mahaDasha, antarDasha, pratyantarDasha,
 * sookshamDasha) and handles the taps, back button and search popup that move between those
 * levels. Each level is a string array whose last index holds [0] a planet index and [1] an end
 * date. A row's start date is the previous row's end, and the first mahadasha starts at the birth
 * date in bd. The find methods walk these chains to the period that holds a date, the Plot methods
 * draw the children of a chosen parent, and the Comb methods return dashaFound matches to the
 * popup. Handlers set currentPlottedDasha and the fields mdindex, antrindex and pantarindex before
 * calling PlotDasha, which reads them to choose what to draw.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using torsaTro.Popups;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews
{
	public partial class DashaView : ContentView
    {
        /// <summary>
        /// Finds the mahadasha that contains dtfind and lists its antardashas, highlighting the one
        /// that contains dtfind. Rows chain from the birth date, so each end date found becomes the
        /// start of the next row.
        /// </summary>
        void findantarDasha(DateTime dtfind)
        {
            // Widens the AD column and shows its heading, because this view has an antardasha
            // column next to MD.
            colAD.Width = new GridLength(65);
            lblHAD.IsVisible = true;
            string[,,] temp = antarDasha;
            int len = temp.GetLength(1);
            int index = -1;

            // The birth date is the start of the first mahadasha. No array row holds it, so it is
            // built from the year, month and day in bd.
            DateTime prevdate = new DateTime(Convert.ToInt16(bd.Year), Convert.ToInt16(bd.Month), Convert.ToInt16(bd.Date));
            DateTime nextdate = Convert.ToDateTime(mahaDasha[0, 1]);
            // Walks the nine mahadasha periods. For example, if dtfind lies between mahaDasha[1,1]
            // and mahaDasha[2,1], the loop stops with index 2 and prevdate equal to
            // mahaDasha[1,1], the start of that period.
            for (int i = 0; i < 9; i++)
            {
                if (clsGen.dateFallsBetween(dtfind, prevdate, nextdate))
                {
                    index = i;
                    break;
                }
                prevdate = nextdate;
                nextdate = Convert.ToDateTime(mahaDasha[i + 1, 1]);
            }
            // From here prevdate is the start of the found mahadasha, which is also the start of
            // its first antardasha.
            int plnamemd = getDashaPLName(Convert.ToInt16(mahaDasha[index, 0]));
            string strpldate = prevdate.ToString("dd-MM-yyyy");
            int x = getDashaPLName(0);
            for (int i = 0; i < len; i++)
            {
               
                // Every row repeats the parent mahadasha name in the MD column, so each row reads
                // as a full MD/AD pair.
                FindtbAndSetText($"MD{i + 1}", GetPlnameWithSignification(plnamemd, $"stakMD{i + 1}"), true, true);
                int dasha = getDashaPLName(Convert.ToInt16(temp[index, i, 0]));

                FindtbAndSetText($"AD{i + 1}", GetPlnameWithSignification(dasha, $"stakAD{i + 1}"), true, true);
                FindtbAndSetText($"Start{i + 1}", strpldate);
                // Keeps the row's start before strpldate is moved on to its end, so the pair can
                // be used in the range check below.
                string startdate = strpldate;
                strpldate = Convert.ToDateTime(temp[index, i, 1]).ToString("dd-MM-yyyy");
                if (clsGen.dateFallsBetween(dtfind, startdate.converttoDatetime("0:0:0"), strpldate.converttoDatetime("0:0:0")))
                {
                    // Grid row i+1 holds item i, so the highlight box is placed on the row of the
                    // antardasha that holds dtfind.
                    highlightRow(i + 1);
                }
                FindtbAndSetText($"End{i + 1}", strpldate);

            }

        }

        /// <summary>
        /// Locates the mahadasha and antardasha that contain dt and then lists the nine
        /// pratyantardashas inside that antardasha. When currentDasha is true, the indexes found
        /// are also stored in mdindex, antrindex and pantarindex, so later Previous and tap
        /// navigation starts from this period.
        /// </summary>
        void FindPrtyAntarDasha(DateTime dt, bool currentDasha = false)
        {
            colAD.Width = new GridLength(65);
            colPD.Width = new GridLength(65);
            lblHAD.IsVisible = true;
            lblHPD.IsVisible = true;
            string[,,,] temp = pratyantarDasha;
            int len = temp.GetLength(1);
            int indexMDasha = -1;

            int indexAD = -1;

            // The start is kept as a d/m/y string so that every chain value goes through the same
            // converttoDatetime parsing as the array dates.
            string prevdate = bd.Date + "/" + bd.Month + "/" + bd.Year;
            string nextdate = "";
            for (int i = 0; i < 9; i++)
            {
                nextdate = mahaDasha[i, 1];
                if (clsGen.dateFallsBetween(dt, prevdate.converttoDatetime("0:0:0"), nextdate.converttoDatetime("0:0:0")))
                {
                    indexMDasha = i;
                    // With currentDasha false, only the local index is set and the shared
                    // navigation fields keep their values.
                    if (!currentDasha)
                        break;
                    mdindex = i;
                    break;
                }
                prevdate = nextdate;

            }

            // prevdate still holds the start of the found mahadasha, which is also the start of
            // its first antardasha, so this loop continues the same chain one level down.
            for (int i = 0; i < 9; i++)
            {
                nextdate = antarDasha[indexMDasha, i, 1];
                if (clsGen.dateFallsBetween(dt, prevdate.converttoDatetime("0:0:0"), nextdate.converttoDatetime("0:0:0")))
                {
                    indexAD = i;
                    if (!currentDasha)
                        break;
                    antrindex = i;
                    break;
                }
                prevdate = nextdate;
            }
            int plnamemd = getDashaPLName(Convert.ToInt16(mahaDasha[indexMDasha, 0]));
            int plnameAD = getDashaPLName(Convert.ToInt16(antarDasha[indexMDasha, indexAD, 0]));
            // After the second search, prevdate is the start of the found antardasha, which is
            // where its first pratyantardasha begins.
            string strpldate = prevdate.converttoDatetime("0:0:0").ToString("dd-MM-yyyy");
            for (int i = 0; i < len; i++)
            {

                FindtbAndSetText($"MD{i + 1}", GetPlnameWithSignification(plnamemd, $"stakMD{i + 1}"), true, true);
                FindtbAndSetText($"AD{i + 1}", GetPlnameWithSignification(plnameAD, $"stakAD{i + 1}"), true, true);
                int dasha = getDashaPLName(Convert.ToInt16(temp[indexMDasha, indexAD, i, 0]));

                FindtbAndSetText($"PD{i + 1}", GetPlnameWithSignification(dasha, $"stakPD{i + 1}"), true, true);
                FindtbAndSetText($"Start{i + 1}", strpldate);
                string startdate = strpldate;
                strpldate = Convert.ToDateTime(temp[indexMDasha, indexAD, i, 1]).ToString("dd-MM-yyyy");
                if (clsGen.dateFallsBetween(dt, startdate.converttoDatetime("0:0:0"), strpldate.converttoDatetime("0:0:0")))
                {
                    // Records which pratyantardasha holds dt, but only when called to show the
                    // current period.
                    if (currentDasha)
                        pantarindex = i;
                    highlightRow(i + 1);
                }
                // Both helpers receive each row's start and end, and from those they decide
                // whether to mark the row as holding the birth date or today.
                HeighlightDOB(startdate, strpldate, i + 1);
                HeighlightCurrent(startdate, strpldate, i + 1);
                FindtbAndSetText($"End{i + 1}", strpldate);

            }
        }

        /// <summary>
        /// Makes three nested searches (mahadasha, then antardasha, then pratyantardasha) to reach
        /// the pratyantardasha that holds dt, and then lists its sookshma periods. The local
        /// mdindex hides the field of the same name, so unlike FindPrtyAntarDasha this method
        /// leaves navigation state unchanged.
        /// </summary>
        void findSooksham(DateTime dt)
        {
            colAD.Width = new GridLength(65);
            colPD.Width = new GridLength(65);
            colSD.Width = new GridLength(65);
            lblHAD.IsVisible = true;
            lblHPD.IsVisible = true;
            lblHSD.IsVisible = true;
            int len = sookshamDasha.GetLength(1);
            int mdindex = -1;
            int antarindex = -1;
            int prtyindex = -1;

            string prevdate = bd.Date + "/" + bd.Month + "/" + bd.Year;
            string nextdate = "";
            // Each of the three loops starts from the prevdate left by the loop before it. That
            // value is the start of the parent period found there, which is also the start of that
            // period's first child.
            for (int i = 0; i < 9; i++)
            {
                nextdate = mahaDasha[i, 1];
                if (clsGen.dateFallsBetween(dt, prevdate.converttoDatetime("0:0:0"), nextdate.converttoDatetime("0:0:0")))
                {
                    mdindex = i;
                    break;
                }
                prevdate = nextdate;
            }

            for (int i = 0; i < 9; i++)
            {
                nextdate = antarDasha[mdindex, i, 1];
                if (clsGen.dateFallsBetween(dt, prevdate.converttoDatetime("0:0:0"), nextdate.converttoDatetime("0:0:0")))
                {
                    antarindex = i;
                    break;
                }
                prevdate = nextdate;
            }

            for (int i = 0; i < 9; i++)
            {
                nextdate = pratyantarDasha[mdindex, antarindex, i, 1];
                if (clsGen.dateFallsBetween(dt, prevdate.converttoDatetime("0:0:0"), nextdate.converttoDatetime("0:0:0")))
                {
                    prtyindex = i;
                    break;
                }
                prevdate = nextdate;
            }
            int plnamemd = getDashaPLName(Convert.ToInt16(mahaDasha[mdindex, 0]));
            int plnameAD = getDashaPLName(Convert.ToInt16(antarDasha[mdindex, antarindex, 0]));
            int plnamePD = getDashaPLName(Convert.ToInt16(pratyantarDasha[mdindex, antarindex, prtyindex, 0]));


            // At this point prevdate is the start of the found pratyantardasha, so it becomes the
            // start date of the first sookshma row.
            string strpldate = prevdate.converttoDatetime("0:0:0").ToString("dd-MM-yyyy");
            for (int i = 0; i < len; i++)
            {

                FindtbAndSetText($"MD{i + 1}", GetPlnameWithSignification(plnamemd, $"stakMD{i + 1}"), true, true);
                FindtbAndSetText($"AD{i + 1}", GetPlnameWithSignification(plnameAD, $"stakAD{i + 1}"), true, true);
                FindtbAndSetText($"PD{i + 1}", GetPlnameWithSignification(plnamePD, $"stakPD{i + 1}"), true, true);
                int dasha = getDashaPLName(Convert.ToInt16(sookshamDasha[mdindex, antarindex, prtyindex, i, 0]));

                FindtbAndSetText($"SD{i + 1}", GetPlnameWithSignification(dasha, $"stakSD{i + 1}"), true, true);

                FindtbAndSetText($"Start{i + 1}", strpldate);
                string startdate = strpldate;
                strpldate = Convert.ToDateTime(sookshamDasha[mdindex, antarindex, prtyindex, i, 1]).ToString("dd-MM-yyyy");
                if (clsGen.dateFallsBetween(dt, startdate.converttoDatetime("0:0:0"), strpldate.converttoDatetime("0:0:0")))
                {
                    highlightRow(i + 1);
                }
                HeighlightDOB(startdate, strpldate, i + 1);
                HeighlightCurrent(startdate, strpldate, i + 1);
                FindtbAndSetText($"End{i + 1}", strpldate);

            }

        }

        /// <summary>
        /// Places a coloured box behind grid row i, across all seven columns. Emptying lstboxview
        /// only resets the list to hold this newest box; it does not take earlier boxes out of
        /// mainGrid.
        /// </summary>
        void highlightRow(int i)
        {
            lstboxview.Clear();
            var boxview = new BoxView() { Color = Color.FromHex("#e7ff89") };
            lstboxview.Add(boxview);
            Grid.SetRow(boxview, i);
            Grid.SetColumn(boxview, 0);
            Grid.SetColumnSpan(boxview, 7);
            mainGrid.Children.Add(boxview);
            // Moves the box to the back of the grid's children, so the row's labels are drawn on
            // top of it and stay readable.
            mainGrid.LowerChild(boxview);

        }
        void addremoveRectangles(int row, bool removeonly = false)
        {
        }
        /// <summary>
        /// Uses the "heightlightrect" name, so this overload only adds or removes the birth-period
        /// box.
        /// </summary>
        void addremoveRectangle(int row, bool removeonly = false)
        {
            addremoveRectangle(row, "heightlightrect", removeonly);
        }

        /// <summary>
        /// One rectangle per name: "heightlightrect" marks the birth period and "heightlightrect1"
        /// today's period. The old one is removed first, then the new one is laid behind the row.
        /// </summary>
        void addremoveRectangle(int row, string name, bool removeonly = false)
        {
            // Removes every existing box with this ClassId before adding the new one, so at most
            // one box of each name remains. With removeonly, the call only removes.
            mainGrid.Children.OfType<BoxView>().Where(x => x.ClassId == name).ToList().ForEach(x => mainGrid.Children.Remove(x));
            if (removeonly)
                return;
            var boxview = new BoxView() { Color = Color.FromHex(name == "heightlightrect" ? "#ffe0e0" : "#dff3ff"), ClassId = name };
            Grid.SetRow(boxview, row);
            Grid.SetColumn(boxview, 0);
            Grid.SetColumnSpan(boxview, 7);
            mainGrid.Children.Add(boxview);
            mainGrid.LowerChild(boxview);
        }

        /// <summary>
        /// Lists the mahadasha periods and highlights the row whose planet equals the one given by
        /// index. The loop runs to len-1, so the last row of mahaDasha is not shown.
        /// </summary>
        void PlotMahaDasha(int index)
        {
            reInitialzevales();
            int plnameMD = getDashaPLName(index);
            string[,] temp = mahaDasha;
            // The first period starts at the birth date, and each later row starts at the previous
            // row's end date.
            string date = bd.Date + "/" + bd.Month + "/" + bd.Year;
            int len = temp.GetLength(0);
            for (int i = 0; i < len-1; i++)
            {
                int dasha = getDashaPLName(Convert.ToInt16(temp[i, 0]));
                FindtbAndSetText($"MD{i + 1}", GetPlnameWithSignification(dasha, $"stakMD{i + 1}"),true, true);
                if (dasha == plnameMD)
                {
                    highlightRow(i + 1);
                }
                FindtbAndSetText($"Start{i + 1}", date);
                string startdate = date;
                date = Convert.ToDateTime(temp[i, 1]).ToString("dd-MM-yyyy");
                HeighlightDOB(startdate, date, i + 1);
                HeighlightCurrent(startdate, date, i + 1);
                FindtbAndSetText($"End{i + 1}", date);
            }

        }

        /// <summary>
        /// Lists the antardashas of the mahadasha whose planet matches index, and highlights the
        /// antardasha whose planet matches index2 when highhlight is true. index arrives as a
        /// planet index and is replaced by that planet's row position in mahaDasha.
        /// </summary>
        void PlotAntarDasha(int index, int index2, bool highhlight = true)
        {
            colAD.Width = new GridLength(65);
            lblHAD.IsVisible = true;
            setHeading(2);
            string[,,] temp = antarDasha;
            int len = temp.GetLength(1);
            int pllen = 9;

            int plnameMD = getDashaPLName(index);

            for (int i = 0; i < pllen; i++)
            {
                int dasha = getDashaPLName(Convert.ToInt16(mahaDasha[i, 0]));
                if (plnameMD == dasha)
                {
                    index = i;
                    break;
                }
            }
            // The first mahadasha's start is the birth date, which mahaDasha does not hold, so "-"
            // is shown. Any other mahadasha starts at the end of the row before it.
            string startdate = index == 0 ? "-" : Convert.ToDateTime(mahaDasha[index - 1, 1]).ToString("dd-MM-yyyy");
            int plnameAntarDasha = getDashaPLName(index2);

            for (int i = 0; i < len; i++)
            {

                FindtbAndSetText($"MD{i + 1}", GetPlnameWithSignification(plnameMD, $"stakMD{i + 1}"), true, true);
                int dasha = getDashaPLName(Convert.ToInt16(temp[index, i, 0]));
                if (dasha == plnameAntarDasha)
                {
                    if (highhlight)
                        highlightRow(i + 1);
                }
                FindtbAndSetText($"AD{i + 1}", GetPlnameWithSignification(dasha, $"stakAD{i + 1}"), true, true);

                FindtbAndSetText($"Start{i + 1}", startdate);
                string start = startdate;
                startdate = Convert.ToDateTime(temp[index, i, 1]).ToString("dd-MM-yyyy");
                HeighlightDOB(start, startdate, i + 1);
                HeighlightCurrent(start, startdate, i + 1);
                FindtbAndSetText($"End{i + 1}", startdate);

            }
        }

        /// <summary>
        /// Returns to the full mahadasha list: -1 is the top level, and mdindex starts again from
        /// the first period.
        /// </summary>
        private void md_Tapped(object sEnder, EventArgs e)
        {
            currentPlottedDasha = -1;
            mdindex = 0;
            
            PlotDasha();
        }

        /// <summary>
        /// The level values used here are 0 for antardashas, 1 for pratyantardashas and 2 for
        /// sookshma periods. Each tap handler also resets the index for the level it opens.
        /// </summary>
        private void ad_tapped(object sEnder, EventArgs e)
        {
            currentPlottedDasha = 0;
            antrindex = 0;
            PlotDasha();
        }

        private void Pd_tapped(object sEnder, EventArgs e)
        {
            currentPlottedDasha = 1;
            pantarindex = 0;
            PlotDasha();
        }
        private void Sd_tapped(object sEnder, EventArgs e)
        {
            currentPlottedDasha = 2;

            sookshmantr = 0;
            PlotDasha();
        }
        void chkboxsign_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            PlotDasha();
        }
        /// <summary>
        /// Moves one period back at the current level. When an index is already 0, it borrows from
        /// the parent level and sets the child indexes to 8, the last of nine. For example, at
        /// level 2 with mdindex 3, antrindex 0 and pantarindex 0, the result is mdindex 2,
        /// antrindex 8 and pantarindex 8. When every index is 0, nothing changes but the view is
        /// still redrawn. At level -1 nothing happens.
        /// </summary>
        private void btnPrevious_Clicked(object sender, EventArgs e)
        {
            if (currentPlottedDasha >= 0)
            {
                if (currentPlottedDasha == 2)
                {
                    if (pantarindex > 0)
                    {
                        pantarindex--;
                    }
                    else if (antrindex > 0)
                    {
                        antrindex--;
                        pantarindex = 8;
                    }
                    else if (mdindex > 0)
                    {
                        mdindex--;
                        antrindex = 8;
                        pantarindex = 8;
                    }
                }

                // Each of these blocks tests a different value of currentPlottedDasha, so at most
                // one of them runs per click.
                if (currentPlottedDasha == 1)
                {
                    if (antrindex > 0)
                    {
                        antrindex--;
                    }
                    else if (mdindex > 0)
                    {
                        mdindex--;
                        antrindex = 8;
                    }
                }


                if (currentPlottedDasha == 0)
                {
                    if (mdindex > 0)
                    {
                        mdindex--;
                    }
                }
                PlotDasha();
            }
        }
       

        /// <summary>
        /// Opens the search popup and waits for it to close before acting on the result. searchType
        /// 0 is a search by date, and searchType 1 is a search by a set of planets.
        /// </summary>
        private async void search_Clicked(object sender, EventArgs e)
        {

            popup = new torsaTro.Popups.popupDashaSearch(false);
            popup.SearchTappedDasha += Popup_SearchTappedDasha;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup, true);
            // Combination searches run while the popup is open. Each one fills popup.lstdasha, and
            // a tap on a result comes back through SearchTappedDasha.
            popup.combinationalsearch += searchCombinational;
           
            string result = await popup.PopupClosedTask;
            PopupNavigation.PopAllAsync();
            if (popup.blnSearch)
            {
                // Earlier highlight boxes are cleared before any search result is drawn.
                clearAllRectangle();
                if (popup.searchType == 0)
                {
                    searchbyDate(popup.searchdt);
                }
                else if (popup.searchType == 1)
                {
                    // A planet search also removes the birth-period box and clears the stack
                    // children before plotting.
                    addremoveRectangle(0, true);
                    ClearstackChilderns();
                    searchbyPL(popup.plindex1, popup.plindex2, popup.plindex3, popup.plindex4);
                }
            }
        }

        /// <summary>
        /// Opens the view for a result tapped in the popup. Plname has one planet name per level
        /// joined by '-': two names open the antardasha view, three the pratyantardasha view, and
        /// four or more the sookshma view.
        /// </summary>
        void Popup_SearchTappedDasha(object sender, EventArgs e)
        {
            addremoveRectangle(0, true);
            ClearstackChilderns();
            dashaFound d = (dashaFound)((ItemTappedEventArgs)e).Item;
            var tempval = d.Plname.Split('-');
            if (tempval.Count() == 2)
            {
                currentPlottedDasha = 0;
            }
            else if (tempval.Count() == 3)
            {
                currentPlottedDasha = 1;
            }
            else
            {
                currentPlottedDasha = 2;
            }

            // searchbyDate gets a moment inside the tapped period rather than on its edge: one
            // hour after the start, or one hour before the end when the start is "-" because it
            // was not worked out.
            searchbyDate(d.StartDt == "-" ? clsGen.converttoDatetime(d.endDt, "0:0:0").AddHours(-1) : clsGen.converttoDatetime(d.StartDt, "0:0:0").AddHours(1));

        }
        private void searchCombinational(object sender, EventArgs e)
        {
            searchCombination(popup.plindex1, popup.plindex2, popup.plindex3, popup.plindex4);
        }
        /// <summary>
        /// Gathers the chosen planets (negative means none chosen), builds every group of two or
        /// more of them, and looks up each ordering of each group as a chain of periods. A group of
        /// two is looked up as mahadasha-antardasha, a group of three one level deeper, and a group
        /// of four down to sookshma.
        /// </summary>
        void searchCombination(int mdpl, int adpl, int pdpl, int sdpl)
        {
            List<int> sduplen = new List<int>();
            if (mdpl >= 0)
            {
                sduplen.Add(mdpl);
            }

            if (adpl >= 0)
            {
                sduplen.Add(adpl);
            }
            if (pdpl >= 0)
            {
                sduplen.Add(pdpl);
            }

            if (sdpl >= 0)
            {
                sduplen.Add(sdpl);
            }

            // sdcount is computed from the joined indexes but not read afterwards.
            int sdcount = string.Join("", sduplen).Length;

            List<string> dashacombination = clsGen.GetCombination(sduplen);

            // Single picks are dropped, because a chain needs at least two levels. Shorter groups
            // are sorted first.
            dashacombination.RemoveAll(x => x.Length < 2);
            dashacombination = dashacombination.OrderBy(x => x.Length).ToList();

            List<dashaFound> lstdasha = new List<dashaFound>();
            for (int i = 0; i < dashacombination.Count; i++)
            {
                // Each character of an ordering is read back as one index, so each chosen planet
                // index must be a single digit. For example, picks 2 and 5 give the orderings "25"
                // and "52", which are looked up as mahadasha 2 with antardasha 5 and as mahadasha
                // 5 with antardasha 2.
                var temp = clsGen.perumation(dashacombination[i]);
                for (int j = 0; j < temp.Count; j++)
                {
                    var cc = temp[j];
                    var dashacomblen = cc.Length;
                    if (dashacomblen == 4)
                    {
                        lstdasha.AddRange(CombSooksham1(Convert.ToInt32(cc[0].ToString()), Convert.ToInt32(cc[1].ToString()), Convert.ToInt32(cc[2].ToString()), Convert.ToInt32(cc[3].ToString())));

                        /*Lets find the combination of Sooksham Dasha*/
                    }
                    if (dashacomblen == 3)
                    {
                        lstdasha.AddRange(CombPrtyAntarDasha1(Convert.ToInt32(cc[0].ToString()), Convert.ToInt32(cc[1].ToString()), Convert.ToInt32(cc[2].ToString())));
                        /*Lets find the combination of Pratyantar Dasha*/
                    }
                    if (dashacomblen == 2)
                    {
                        lstdasha.AddRange(CombAntarDasha1(Convert.ToInt32(cc[0].ToString()), Convert.ToInt32(cc[1].ToString())));
                        /*Lets find the combination of Antar Dasha*/
                    }

                }

            }
            // Sorting by name length lists higher-level chains (fewer names) before deeper ones.
            lstdasha = lstdasha.OrderBy(c => c.Plname.Length).ToList();

            // The JSON round trip makes new dashaFound objects in an ObservableCollection, which
            // is the type popup.lstdasha takes.
            var json = JsonConvert.SerializeObject(lstdasha);
            popup.lstdasha = JsonConvert.DeserializeObject<ObservableCollection<dashaFound>>(json);
        }

        /// <summary>
        /// A negative index means any mahadasha, so it expands to all nine, giving nine lookups.
        /// Otherwise exactly one lookup is made.
        /// </summary>
        List<dashaFound> CombAntarDasha1(int index, int index2)
        {
            List<dashaFound> lstdasha = new List<dashaFound>();
            List<int> plind1 = new List<int>();
            if (index >= 0)
            {
                plind1.Add(index);
            }
            else
            {
                for (int ss = 0; ss < 9; ss++)
                {
                    plind1.Add(ss);
                }
            }

            foreach (int i in plind1)
            {
                lstdasha.Add(CombAntarDasha(i, index2));
            }
            return lstdasha;
        }
        /// <summary>
        /// Negative index1 or index2 each expand to all nine values, so the nested loops make up to
        /// 81 lookups. index3 is always passed through unchanged.
        /// </summary>
        List<dashaFound> CombPrtyAntarDasha1(int index1, int index2, int index3)
        {
            List<dashaFound> lstdasha = new List<dashaFound>();
            int len = pratyantarDasha.GetLength(1);
            List<int> plind1 = new List<int>();
            if (index1 >= 0)
            {
                plind1.Add(index1);
            }
            else
            {
                for (int ss = 0; ss < 9; ss++)
                {
                    plind1.Add(ss);
                }
            }

            List<int> plind2 = new List<int>();
            if (index2 >= 0)
            {
                plind2.Add(index2);
            }
            else
            {
                for (int ss = 0; ss < 9; ss++)
                {
                    plind2.Add(ss);
                }
            }
            foreach (int i in plind1)
            {
                foreach (int j in plind2)
                {
                    lstdasha.Add(CombPrtyAntarDasha(i, j, index3));
                }

            }
            return lstdasha;
        }
        /// <summary>
        /// Like CombPrtyAntarDasha1, but over three levels: up to 9×9×9 = 729 lookups when all
        /// three parent indexes are negative. index4 is always passed through.
        /// </summary>
        List<dashaFound> CombSooksham1(int index1, int index2, int index3, int index4)
        {
            List<dashaFound> lstdasha = new List<dashaFound>();

            int len = sookshamDasha.GetLength(1);
            List<int> plind1 = new List<int>();
            if (index1 >= 0)
            {
                plind1.Add(index1);
            }
            else
            {
                for (int ss = 0; ss < 9; ss++)
                {
                    plind1.Add(ss);
                }
            }


            List<int> plind2 = new List<int>();
            if (index2 >= 0)
            {
                plind2.Add(index2);
            }
            else
            {
                for (int ss = 0; ss < 9; ss++)
                {
                    plind2.Add(ss);
                }
            }

            List<int> plind3 = new List<int>();
            if (index3 >= 0)
            {
                plind3.Add(index3);
            }
            else
            {
                for (int ss = 0; ss < 9; ss++)
                {
                    plind3.Add(ss);
                }
            }
            foreach (int i in plind1)
            {
                foreach (int j in plind2)
                {
                    foreach (int k in plind3)
                    {
                        lstdasha.Add(CombSooksham(i, j, k, index4));
                    }
                }
            }
            return lstdasha;
        }

        /// <summary>
        /// Returns the antardasha of planet index2 inside the mahadasha of planet index, with its
        /// start and end dates, or null when no antardasha row matches. The Plname it returns has
        /// the form "MD-AD" and is split on '-' by Popup_SearchTappedDasha.
        /// </summary>
        dashaFound CombAntarDasha(int index, int index2)
        {
            string[,,] temp = antarDasha;
            int len = temp.GetLength(1);
            int plnamemd = getDashaPLName(index);
            string startdate = "";
            int plnameAntarDasha = -1;
            // Converts the planet into its row position in mahaDasha, because the arrays are
            // indexed by the order of periods, not by planet.
            for (int i = 0; i < 9; i++)
            {
                int dasha = getDashaPLName(Convert.ToInt16(mahaDasha[i, 0]));
                if (plnamemd == dasha)
                {
                    index = i;
                    break;
                }
            }
            startdate = index == 0 ? "-" : Convert.ToDateTime(mahaDasha[index - 1, 1]).ToString("dd-MM-yyyy");

            plnameAntarDasha = getDashaPLName(index2);

            for (int i = 0; i < len; i++)
            {
                int dasha = getDashaPLName(Convert.ToInt16(temp[index, i, 0]));
                string start = startdate;
                // startdate is moved on to this row's end, while start keeps this row's start for
                // the result.
                startdate = Convert.ToDateTime(temp[index, i, 1]).ToString("dd-MM-yyyy");

                if (dasha == plnameAntarDasha)
                {
                    return new dashaFound() { Plname = $"{PlNames[plnamemd]}-{PlNames[dasha]}", StartDt = start, endDt = startdate };
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the pratyantardasha of planet index3 inside the antardasha of planet index2
        /// inside the mahadasha of planet index1, or null when none matches. Planets are first
        /// mapped to row positions, one level at a time.
        /// </summary>
        dashaFound CombPrtyAntarDasha(int index1, int index2, int index3)
        {
            string[,,,] temp = pratyantarDasha;
            int len = temp.GetLength(1);

            int plnamemd = getDashaPLName(index1);
            int plnameantr = getDashaPLName(index2);
            string startdate = "";

            int plnamedasha = 0;

            for (int i = 0; i < 9; i++)
            {
                int dasha = getDashaPLName(Convert.ToInt16(mahaDasha[i, 0]));
                if (plnamemd == dasha)
                {
                    index1 = i;
                    break;
                }
            }

            for (int i = 0; i < 9; i++)
            {
                int dasha = getDashaPLName(Convert.ToInt16(antarDasha[index1, i, 0]));
                if (plnameantr == dasha)
                {
                    index2 = i;
                    break;
                }
            }

            // The first antardasha's start would be its mahadasha's start, which is not looked up
            // here, so it is given as "-". Otherwise the start is the end of the previous
            // antardasha in the same mahadasha.
            startdate = index2 == 0 ? "-" : Convert.ToDateTime(antarDasha[index1, index2 - 1, 1]).ToString("dd-MM-yyyy");

            plnamedasha = getDashaPLName(index3);

            for (int i = 0; i < len; i++)
            {
                int dasha = getDashaPLName(Convert.ToInt16(temp[index1, index2, i, 0]));
                string start = startdate;
                startdate = Convert.ToDateTime(temp[index1, index2, i, 1]).ToString("dd-MM-yyyy");

                if (dasha == plnamedasha)
                {
                    dashaFound d = new dashaFound();
                    d.Plname = $"{PlNames[plnamemd]}-{PlNames[plnameantr]}-{PlNames[plnamedasha]}";
                    d.StartDt = start;
                    d.endDt = startdate;
                    return d;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Lists the pratyantardashas under the given mahadasha and antardasha planets and
        /// highlights the row of planet index3. index1 and index2 are changed from planet indexes
        /// to row positions before the array is read.
        /// </summary>
        void PlotPrtyAntarDasha(int index1, int index2, int index3)
        {
            colAD.Width = new GridLength(65);
            colPD.Width = new GridLength(65);
            lblHAD.IsVisible = true;
            lblHPD.IsVisible = true;
            setHeading(3);
            string[,,,] temp = pratyantarDasha;
            int len = temp.GetLength(1);

            int plnamemd = getDashaPLName(index1);
            int plnameAntarDasha = getDashaPLName(index2);
            string startdate = "";
            for (int i = 0; i < 9; i++)
            {
                int dasha = getDashaPLName(Convert.ToInt16(mahaDasha[i, 0]));
                if (plnamemd == dasha)
                {
                    index1 = i;
                    break;
                }
            }

            for (int i = 0; i < 9; i++)
            {
                int dasha = getDashaPLName(Convert.ToInt16(antarDasha[index1, i, 0]));
                if (plnameAntarDasha == dasha)
                {
                    index2 = i;
                    break;
                }
            }

            // As in the other methods, the first antardasha of a mahadasha shows "-" as the start
            // of its first pratyantardasha.
            startdate = index2 == 0 ? "-" : Convert.ToDateTime(antarDasha[index1, index2 - 1, 1]).ToString("dd-MM-yyyy");

            int plnameSelectedDasha = getDashaPLName(index3);

            for (int i = 0; i < len; i++)
            {
                FindtbAndSetText($"MD{i + 1}", GetPlnameWithSignification(plnamemd, $"stakMD{i + 1}"), true, true);
                FindtbAndSetText($"AD{i + 1}", GetPlnameWithSignification(plnameAntarDasha, $"stakAD{i + 1}"), true, true);
                int dasha = getDashaPLName(Convert.ToInt16(temp[index1, index2, i, 0]));
                FindtbAndSetText($"PD{i + 1}", GetPlnameWithSignification(dasha, $"stakPD{i + 1}"), true, true);

                if (dasha == plnameSelectedDasha)
                {
                    highlightRow(i + 1);
                }


                FindtbAndSetText($"Start{i + 1}", startdate);
                string start = startdate;
                startdate = Convert.ToDateTime(temp[index1, index2, i, 1]).ToString("dd-MM-yyyy");
                HeighlightDOB(start, startdate, i + 1);
                HeighlightCurrent(start, startdate, i + 1);
                FindtbAndSetText($"End{i + 1}", startdate);

            }
        }

        /// <summary>
        /// Lists the sookshma periods under the given mahadasha, antardasha and pratyantardasha
        /// planets and highlights the row of planet index4. The first three indexes are mapped from
        /// planets to row positions, one level at a time.
        /// </summary>
        void PlotSooksham(int index1, int index2, int index3, int index4)
        {
            colAD.Width = new GridLength(65);
            colPD.Width = new GridLength(65);
            colSD.Width = new GridLength(65);
            lblHAD.IsVisible = true;
            lblHPD.IsVisible = true;
            lblHSD.IsVisible = true;
            setHeading(4);
            int plnamemd = getDashaPLName(index1);
            int plnameAntarDasha = getDashaPLName(index2);
            int plnamePtyrDasha = getDashaPLName(index3);
            int plnameSelectedDasha = getDashaPLName(index4);

            int len = sookshamDasha.GetLength(1);
            string startdate = "";

            for (int i = 0; i < 9; i++)
            {
                int dasha = getDashaPLName(Convert.ToInt16(mahaDasha[i, 0]));
                if (plnamemd == dasha)
                {
                    index1 = i;
                    break;
                }
            }

            for (int i = 0; i < 9; i++)
            {
                int dasha = getDashaPLName(Convert.ToInt16(antarDasha[index1, i, 0]));
                if (plnameAntarDasha == dasha)
                {
                    index2 = i;
                    break;
                }
            }

            for (int i = 0; i < 9; i++)
            {
                int dasha = getDashaPLName(Convert.ToInt16(pratyantarDasha[index1, index2, i, 0]));
                if (plnamePtyrDasha == dasha)
                {
                    index3 = i;
                    break;
                }
            }


            // The start is the previous pratyantardasha's end, or "-" when the chosen
            // pratyantardasha is first within its antardasha.
            startdate = index3 == 0 ? "-" : Convert.ToDateTime(pratyantarDasha[index1, index2, index3 - 1, 1]).ToString("dd-MM-yyyy");

            for (int i = 0; i < len; i++)
            {
                FindtbAndSetText($"MD{i + 1}", GetPlnameWithSignification(plnamemd, $"stakMD{i + 1}"), true, true);
                FindtbAndSetText($"AD{i + 1}", GetPlnameWithSignification(plnameAntarDasha, $"stakAD{i + 1}"), true, true);
                FindtbAndSetText($"PD{i + 1}", GetPlnameWithSignification(plnamePtyrDasha, $"stakPD{i + 1}"), true, true);
                int dasha = getDashaPLName(Convert.ToInt16(sookshamDasha[index1, index2, index3, i, 0]));
                FindtbAndSetText($"SD{i + 1}", GetPlnameWithSignification(dasha, $"stakSD{i + 1}"), true, true);


                if (dasha == plnameSelectedDasha)
                {
                    highlightRow(i + 1);
                }


                FindtbAndSetText($"Start{i + 1}", startdate);
                string start = startdate;
                startdate = Convert.ToDateTime(sookshamDasha[index1, index2, index3, i, 1]).ToString("dd-MM-yyyy");
                HeighlightDOB(start, startdate, i + 1);
                HeighlightCurrent(start, startdate, i + 1);
                FindtbAndSetText($"End{i + 1}", startdate);

            }
        }
        /// <summary>
        /// The tapped label's ClassId holds the row index. From the mahadasha list (-1), a tap
        /// picks that mahadasha and opens its antardashas. From any deeper level, it goes back to
        /// level 0 and keeps the current mdindex.
        /// </summary>
        private void MahaDasha_Tapped(object sEnder, EventArgs e)
        {
            int index = Convert.ToInt32(((Label)sEnder).ClassId);
            indexDasha = 0;
            if (indexDasha == 0 && currentPlottedDasha == -1)
            {
                mdindex = index;
                currentPlottedDasha = 0;
            }
            else if (indexDasha == 0 && currentPlottedDasha == 0 || (indexDasha == 0 && currentPlottedDasha == 1 || (indexDasha == 0 && currentPlottedDasha == 2)))
            {
                currentPlottedDasha = 0;
            }
            PlotDasha();
        }

        /// <summary>
        /// From the antardasha list, a tap picks that antardasha and opens its pratyantardashas.
        /// From level 1 or 2, it goes back to level 1 and keeps antrindex. At level -1 the view is
        /// only redrawn.
        /// </summary>
        private void AntarDasha_Tapped(object sEnder, EventArgs e)
        {
            int index = Convert.ToInt32(((Label)sEnder).ClassId);
            indexDasha = 1;

            if (indexDasha == 1 && currentPlottedDasha == 0)
            {
                antrindex = index;
                currentPlottedDasha = 1;

            }
            else if (indexDasha == 1 && currentPlottedDasha == 1 || (indexDasha == 1 && currentPlottedDasha == 2))
            {
                currentPlottedDasha = 1;
            }
            PlotDasha();
        }

        /// <summary>
        /// From the pratyantardasha list (level 1), a tap picks that pratyantardasha and opens its
        /// sookshma periods.
        /// </summary>
        private void PrytAntarDasha_Tapped(object sEnder, EventArgs e)
        {
            int index = Convert.ToInt32(((Label)sEnder).ClassId);
            indexDasha = 2;
            if (indexDasha == 2 && currentPlottedDasha == 1)
            {
                pantarindex = index;
                currentPlottedDasha = 2;
            }
            else if (indexDasha == 1 && currentPlottedDasha == 2)
            {
                currentPlottedDasha = 2;
            }
            PlotDasha();
        }

        private void SookshamDasha_Tapped(object sEnder, EventArgs e)
        {
        }
    }
    /// <summary>
    /// One search hit shown in the popup. Plname joins one planet name per level with '-'. StartDt
    /// is a dd-MM-yyyy date, or "-" when the start was not worked out. endDt is the end date in
    /// dd-MM-yyyy.
    /// </summary>
    public class dashaFound
    {
        public string Plname { get; set; }
        public string StartDt { get; set; }
        public string endDt { get; set; }
    }
}
