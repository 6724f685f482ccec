/*
 * Draws a 28-cell chart of planet labels in two layers, "Birth" and "Transit", places each label
 * in a stack panel named after its nakshatra and pad, and can draw lines between cells on a
 * canvas. LoadUC picks the chart data and position arrays from clsAstroCalc and local settings,
 * clears the panels and lines, then calls loadPP once per layer. loadPP adds one label per row
 * through GetLabel and, when that layer's vedh box is checked, calls FindGridAndDrawLine for each
 * target nakshatra. The labels found through tblist, the line keys in lineOnved, and the chart
 * lists and pp arrays are shared state that LoadUC must fill before loadPP reads them. The appear
 * flag keeps the check box handlers idle while onLoad sets the boxes, and dock_Tapped tints grid
 * cells along straight lines from an edge cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using torsaTro.Layout;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewSBC : ContentPage
    {
        AstroClasses.clsAstroCalc astro = new AstroClasses.clsAstroCalc();
        /// <summary>
        /// Filled in the constructor; GetLabel uses the first two characters of the entry at the
        /// zero-based planet number.
        /// </summary>
        string[] arrPlanets;
        /// <summary>
        /// Stays false until onLoad has set the check boxes; every check box handler returns at
        /// once while it is false.
        /// </summary>
        public bool appear = false;
        /// <summary>
        /// When true, onLoad hides the heading, and LoadUC builds a parameter string and returns
        /// before it draws anything.
        /// </summary>
        public bool isPrint = false;
        /// <summary>
        /// Chooses the second branch of LoadUC, which reads the chart named by the
        /// "selectedModelChart" local value, and fixes how onLoad sets the check boxes.
        /// </summary>
        public bool blnModelPrint = false;
        System.DateTime dtTransit = DateTime.Now;
        /// <summary>
        /// LoadUC assigns lstChartTransit to the same list as lstChartBirth, so both layers are
        /// drawn from one set of rows.
        /// </summary>
        List<Dictionary<string, string>> lstChartBirth = null;
        List<Dictionary<string, string>> lstChartTransit = null;
        /// <summary>
        /// ppBirth1 comes from assignPP and ppBirth2 is getPlanetCorrection of ppBirth1. loadPP
        /// indexes both by zero-based planet number, so they stay null until LoadUC has run. The
        /// transit pair is set to the same arrays.
        /// </summary>
        double[] ppBirth1 = null;
        double[] ppBirth2 = null;
        double[] ppTransit1 = null;
        double[] ppTransit2 = null;

        /// <summary>
        /// Holds the keys of the lines drawn in the current pass. A key repeated in the same pass
        /// moves the line start by 2 units, and the list is cleared before each redraw.
        /// </summary>
        List<string> lineOnved = new List<string>();
        /// <summary>
        /// Keeps one label per ClassId, such as "lblBirth4". FindGridAndDrawLine looks up labels
        /// here to size the start of each line.
        /// </summary>
        List<Label> tblist = new List<Label>();
        /// <summary>
        /// Nine tint colors; dock_Tapped picks an index with Random.Next(0, 9), whose upper bound
        /// is exclusive, so indexes run from 0 to 8.
        /// </summary>
        string[] color = new[] { "#ffeee6", "#e6f5ff", "#e6ffe6", "#ffe6cc", "#e6f7ff", "#fff2e6", "#f2ffcc", "#c1d7d7", "#ffbb99" };        
        /// <summary>
        /// The XAML must define lblNak1 to lblNak28, because loadNakNames fills them right after
        /// the component loads.
        /// </summary>
        public viewSBC()
        {
            InitializeComponent();
            arrPlanets = AstroClasses.clsAstroCalc.getPlanetNames();
            loadNakNames();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Shows or hides the birth planet labels and the birth vedh panel.
        /// </summary>
        void chkBirth_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // onLoad sets the check boxes while appear is still false, so these handlers skip
            // their redraws and LoadSBC runs only once at the end of the load.
            if (!appear)
                return;

            bool vis = chkBirth.IsChecked;
            ChangeVisibility("Birth", vis);
            stkVedBirth.IsVisible = vis;
            // Clearing the vedh box raises chkVedhBirth_CheckedChanged, which redraws through
            // LoadSBC(false). No event fires if the box was already clear.
            if (!vis)
                chkVedhBirth.IsChecked = vis;
        }
        void chkTransit_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (!appear)
                return;

            // Works like the birth handler, applied to the transit layer and its vedh controls.
            bool vis = chkTransit.IsChecked;
            ChangeVisibility("Transit", vis);
            stkVedTransit.IsVisible = vis;
            if (!vis)
                chkVedhTransit.IsChecked = vis; ;
        }
        /// <summary>
        /// Each vedh toggle redraws the whole chart, because loadPP reads the box state only while
        /// it is placing labels.
        /// </summary>
        void chkVedhBirth_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (!appear)
                return;

            LoadSBC(false);
        }
        void chkVedhTransit_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (!appear)
                return;

            LoadSBC(false);
        }
        /// <summary>
        /// Removes every tint that dock_Tapped put on the DockLayout cells and then redraws the
        /// chart.
        /// </summary>
        void Label_MouseLeftButtonDown_1(object sender, EventArgs e)
        {
            maingrid.Children.OfType<torsaTro.Layout.DockLayout>().ToList().ForEach(x => { x.Background = new SolidColorBrush(Xamarin.Forms.Color.Transparent); });
            LoadSBC(false);
        }

        void imgbirth_Clicked(object sender, EventArgs e)
        {

        }

        void imgTransit_Clicked(object sender, EventArgs e)
        {

        }

        void btnvisibility_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Cells are found by name as "dock" + row + column, so row 1, column 5 gives "dock15".
        /// Only a cell in row 1, row 9, column 1 or column 9 paints anything, and the row tests run
        /// first, so a corner such as row 1, column 1 takes the row 1 branch. Names that do not
        /// exist return null and are skipped. All cells painted by one tap get the same random
        /// color.
        /// </summary>
        void dock_Tapped(object sender, EventArgs e)
        {
            DockLayout d = (DockLayout)sender;
            var rnd = new Random().Next(0, 9);
            if (d != null)
            {
               
                int row = Grid.GetRow(d);
                int column = Grid.GetColumn(d);
              

                int row1 = row;
                int row2 = row;
                int rown1 = row;
                int column1 = column;
                int column2 = column;
                int columnn1 = column;
                // Top edge. The three loops paint the column straight down, the diagonal down to
                // the left, and the diagonal down to the right.
                if (row == 1)
                {
                    for (int frow = rown1; frow < maingrid.RowDefinitions.Count; frow++)
                    {
                        var dockx = (DockLayout)this.FindByName("dock" + frow + columnn1);
                        if (dockx != null)
                            dockx.Background = torsaTro.Gen_Classes.clsGen.convertStringToBrush(color[rnd]);
                    }

                    // The column falls by 1 and the row rises by 1 on each step. From row 1,
                    // column 5 this paints dock15, dock24, dock33, dock42 and dock51.
                    for (int fcolumn = column2; fcolumn > 0; fcolumn--)
                    {
                        var dockx = (DockLayout)this.FindByName("dock" + row2 + fcolumn);
                        row2++;
                        if (dockx != null)
                            dockx.Background = torsaTro.Gen_Classes.clsGen.convertStringToBrush(color[rnd]);
                    }

                    // The column and the row both rise by 1 on each step, which gives the diagonal
                    // down and to the right.
                    for (int fcolumn = column1; fcolumn < maingrid.ColumnDefinitions.Count; fcolumn++)
                    {
                        var dockx = (DockLayout)this.FindByName("dock" + row1 + fcolumn);
                        row1++;
                        if (dockx != null)
                            dockx.Background = torsaTro.Gen_Classes.clsGen.convertStringToBrush(color[rnd]);
                    }
                }
                else if (row == 9)
                {
                    // Bottom edge. The loops paint the column straight up, the diagonal up to the
                    // right, and the diagonal up to the left.
                    for (int frow = rown1; frow > 0; frow--)
                    {
                        var dockx = (DockLayout)this.FindByName("dock" + frow + columnn1);
                        if (dockx != null)
                            dockx.Background = torsaTro.Gen_Classes.clsGen.convertStringToBrush(color[rnd]);
                    }

                    // The column rises and the row falls on each step. From row 9, column 5 this
                    // paints dock95, dock86, dock77 and so on.
                    for (int fcolumn = column2; fcolumn < maingrid.ColumnDefinitions.Count; fcolumn++)
                    {
                        var dockx = (DockLayout)this.FindByName("dock" + row2 + fcolumn);
                        row2--;
                        if (dockx != null)
                            dockx.Background = torsaTro.Gen_Classes.clsGen.convertStringToBrush(color[rnd]);
                    }

                    for (int fcolumn = column1; fcolumn > 0; fcolumn--)
                    {
                        var dockx = (DockLayout)this.FindByName("dock" + row1 + fcolumn);
                        row1--;
                        if (dockx != null)
                            dockx.Background = torsaTro.Gen_Classes.clsGen.convertStringToBrush(color[rnd]);
                    }
                }
                else if (column == 1)
                {
                  

                    // Left edge. The loops paint the row to the right, the diagonal down to the
                    // right, and the diagonal up to the right. The loop variable here counts
                    // columns, not rows.
                    for (int frow = columnn1; frow < maingrid.ColumnDefinitions.Count; frow++)
                    {
                        var dockx = (DockLayout)this.FindByName("dock" + rown1 + frow);
                        if (dockx != null)
                            dockx.Background = torsaTro.Gen_Classes.clsGen.convertStringToBrush(color[rnd]);
                    }

                    for (int fcolumn = column2; fcolumn < maingrid.ColumnDefinitions.Count; fcolumn++)
                    {
                        var dockx = (DockLayout)this.FindByName("dock" + row2 + fcolumn);
                        row2++;
                        if (dockx != null)
                            dockx.Background = torsaTro.Gen_Classes.clsGen.convertStringToBrush(color[rnd]);
                    }

                    // This loop counts the row down from the tapped row while the column rises.
                    // From row 5, column 1 it paints dock51, dock42, dock33, dock24 and dock15.
                    for (int fcolumn = row1; fcolumn > 0; fcolumn--)
                    {
                        var dockx = (DockLayout)this.FindByName("dock" + fcolumn + column1);
                        column1++;
                        if (dockx != null)
                            dockx.Background = torsaTro.Gen_Classes.clsGen.convertStringToBrush(color[rnd]);
                    }
                }
                else if (column == 9)
                {
             

                    // Right edge. The loops paint the row to the left, the diagonal up to the
                    // left, and the diagonal down to the left.
                    for (int frow = columnn1; frow > 0; frow--)
                    {
                        var dockx = (DockLayout)this.FindByName("dock" + rown1 + frow);
                        if (dockx != null)
                            dockx.Background = torsaTro.Gen_Classes.clsGen.convertStringToBrush(color[rnd]);
                    }

                    for (int fcolumn = column2; fcolumn > 0; fcolumn--)
                    {
                        var dockx = (DockLayout)this.FindByName("dock" + row2 + fcolumn);
                        row2--;
                        if (dockx != null)
                            dockx.Background = torsaTro.Gen_Classes.clsGen.convertStringToBrush(color[rnd]);
                    }

                    for (int fcolumn = column1; fcolumn > 0; fcolumn--)
                    {
                        var dockx = (DockLayout)this.FindByName("dock" + row1 + fcolumn);
                        row1++;
                        if (dockx != null)
                            dockx.Background = torsaTro.Gen_Classes.clsGen.convertStringToBrush(color[rnd]);
                    }
                }

            }
        }
        /// <summary>
        /// getSBCNak must return at least 28 names; entry i-1 fills lblNak{i} after it is passed
        /// through getLanguageString.
        /// </summary>
        void loadNakNames()
        {
            var sbc = AstroClasses.clsAstroCalc.getSBCNak();
            for (int i = 1; i <= 28; i++)
            {
                ((Xamarin.Forms.Label)this.FindByName("lblNak" + i.ToString())).Text = torsaTro.Gen_Classes.clsLanguage.getLanguageString(sbc[i - 1]);
            }
        }
        /// <summary>
        /// Returns at once on a null list. For each row it reads the Nakshatra, Pad and Planet
        /// values, adds a label to panel stkN{nak}C{pad} (for example nak 7, pad 3 gives stkN7C3),
        /// and works out a vedh type and target nakshatras for that planet. When the layer's vedh
        /// box is checked, it draws a line to each target.
        /// </summary>
        void loadPP(List<Dictionary<string, string>> lst, string prefixtb, bool vis, Xamarin.Forms.Color color)
        {
            if (lst == null)
                return;

            string usePP = "";
            if (!blnModelPrint)
            {
                usePP = "1,2,3,4,5,6,7,8,9,10,11,12,13";
            }
            else
            {
                usePP = "1,2,3,4,5,6,7,8,9,10,11,12,13";
            }

            // In either mode arrPP holds the strings "1" to "13", which the check below compares
            // with the one-based planet number.
            var arrPP = usePP.Split(',').ToList();
            int count = 0;
            foreach (Dictionary<string, string> row in lst)
            {
                // Convert.ToInt16 throws on a value that is not numeric, and a missing key throws
                // on lookup, so every row needs all three fields.
                int nak = Convert.ToInt16(row["Nakshatra"]);
                int pad = Convert.ToInt16(row["Pad"]);
                // Planet is one-based in the data; subtracting 1 makes it an index into arrPlanets
                // and the pp arrays.
                int plNo = Convert.ToInt16(row["Planet"]) - 1;

                //prepare stkol name
                var sklPnl = (StackLayout)this.FindByName("stkN" + nak + "C" + pad);

                //add textblock with planet
                Label tb = GetLabel(plNo, prefixtb, count, color, vis, nak);
                // A panel must exist for every nakshatra from 1 to 28 and pad from 1 to 4 that the
                // data can hold, or this line throws.
                sklPnl.Children.Add(tb);

                //find vedh and construct the line
                int vedtype = 0;
                // Any prefix other than "Birth" reads the transit arrays and chart.
                if (prefixtb == "Birth")
                {
                    vedtype = AstroClasses.clsAstroCalc.getVType(ppBirth1[plNo], ppBirth2[plNo], ppBirth1, plNo);
                    var arrdrishti = AstroClasses.clsAstroCalc.findDrishtiToPlanet(AstroClasses.clsAstroCalc.getDrishtiHouse(plNo.ToString(), lstChartBirth, 0), lstChartBirth, 0);
                }
                else
                {
                    vedtype = AstroClasses.clsAstroCalc.getVType(ppTransit1[plNo], ppTransit2[plNo], ppTransit1, plNo);
                    var arrdrishti = AstroClasses.clsAstroCalc.findDrishtiToPlanet(AstroClasses.clsAstroCalc.getDrishtiHouse(plNo.ToString(), lstChartTransit, 0), lstChartTransit, 0);
                }

                // Returns the target nakshatra numbers for this planet's vedh type; each one
                // becomes one line from this cell.
                var arrvednak = AstroClasses.clsAstroCalc.getVedNak(nak, vedtype, plNo, true, false);

                // A layer draws lines only while its own vedh box is checked.
                if ((prefixtb == "Birth" && chkVedhBirth.IsChecked) || (prefixtb == "Transit" && chkVedhTransit.IsChecked))
                {
                    if (arrPP.Contains((plNo + 1).ToString()))
                    {
                        for (int i = 0; i < arrvednak.Length; i++)
                        {
                            FindGridAndDrawLine(nak, pad, arrvednak[i],plNo, prefixtb);
                        }
                    }
                }
                count += 1;
            }
        }
        /// <summary>
        /// Maps 0 to 3, 1 to 2 and 2 to 1, and any other value, including negatives, to 0.
        /// </summary>
        int getOppostionPos(int no)
        {
            if (no == 0)
                return 3;
            else if (no == 1)
                return 2;
            else if (no == 2)
                return 1;
            else
                return 0;
        }
        /// <summary>
        /// Returns the midpoint of a span that starts at x; for example, x = 10 and length = 40
        /// give 30.
        /// </summary>
        double GetCenterPoint(double length, double x)
        {
            return x + length / 2;
        }
        /// <summary>
        /// Draws one line from the grid of nakshatra ved to the grid of nakshatra nak and adds it
        /// to uicanvas, where ClearAllstkpnls later removes it. The line is drawn only if tblist
        /// holds a label for this planet and layer.
        /// </summary>
        void FindGridAndDrawLine(int nak, int pad, int ved, int plno, string prefix)
        {
            Xamarin.Forms.Color col = (prefix == "Transit" ? Xamarin.Forms.Color.Blue : Xamarin.Forms.Color.Red);
            // Transit lines are blue and birth lines red only while both vedh boxes are checked;
            // otherwise each line takes its planet's color.
            if(!chkVedhTransit.IsChecked || !chkVedhBirth.IsChecked)
            {
                col = torsaTro.Gen_Classes.clsGen.getPlanetColor(plno.ToString());
            }
            // For example, nak 12, pad 3 and ved 4 give the key "1234".
            var naktoved = string.Concat(nak, pad, ved); //0121 4422
            var grdved = (Grid)this.FindByName("gridnak" + ved); //row 
            var grdnak = (Grid)this.FindByName("gridnak" + nak); //column
            bool move = false; 

            // The first line for a key is recorded. Any later line with the same key in the same
            // pass is shifted by the same fixed 2 units, right and up.
            if (!lineOnved.Any(x => x == naktoved))
            {
                lineOnved.Add(naktoved);
            }
            else
            {
                move = true;
            }

            var tb2 = tblist.FirstOrDefault(x => x.ClassId == ("lbl" + prefix + plno));
            var tb = tblist.FirstOrDefault(x => x.ClassId == ("lbl" + prefix + plno));
            // Both points are summed from the parent chain, so they share one frame no matter how
            // deeply each grid is nested.
            Point ptVed = GetScreenCoordinates(grdved);
            Point ptNak = GetScreenCoordinates(grdnak);
           
            if (move)
            {
                ptVed.X = ptVed.X + 2;
               ptVed.Y = ptVed.Y - 2;
            }

            if (tb != null)
            {
              
                // The start is the ved grid's top-left corner moved by the label's rendered width
                // and height; the end is the nak grid's top-left corner.
                var lin = new Xamarin.Forms.Shapes.Line
                {
                    X1 = ptVed.X + tb.Width,
                    X2 = ptNak.X ,
                    Y1 = ptVed.Y + tb.Height ,
                    Y2 = ptNak.Y 
                };

                lin.Stroke = new Xamarin.Forms.SolidColorBrush(col);
                lin.StrokeThickness = 1;

             

                var newLine = lin as View;
                uicanvas.RaiseChild(newLine);
                uicanvas.Children.Add(newLine);
            }

        }
        /// <summary>
        /// Builds the label for one planet in one layer and stores it in tblist, replacing any
        /// earlier label with the same ClassId. Planet names must have at least two characters for
        /// Substring to work.
        /// </summary>
        Label GetLabel(int plno,string prefix,int i, Xamarin.Forms.Color brush, bool vis, int nakno)
        {
            var st = arrPlanets[plno].ToString().Substring(0, 2);

            var classid = "lbl" + prefix + plno;
            

            double rotate = 0;
            double fontsize = 8;
            Xamarin.Forms.Thickness thickness = new Xamarin.Forms.Thickness(0);
            // && binds tighter than ||, so this covers nakshatras 3 to 9 and 17 to 22. For
            // example, nak 5 gets font size 6 and a 90-degree turn, while nak 10 keeps size 8 and
            // no turn.
            if (nakno >= 3 && nakno <= 9 || nakno >= 17 && nakno <= 22)
            {
                fontsize = 6;
                rotate = 90;
            }

            // When either layer is hidden, the color passed in is replaced by the planet's own
            // color.
            if (!chkBirth.IsChecked || !chkTransit.IsChecked)
            {
                brush = torsaTro.Gen_Classes.clsGen.getPlanetColor(plno.ToString());
            }

            var tb = new Label() { Text = st, FontSize = fontsize, Padding = new Xamarin.Forms.Thickness(0) };
            tb.Margin = thickness;
            tb.TextColor = brush;
            tb.IsVisible = vis;
            tb.ClassId = classid;
            tb.Rotation = rotate;
            tb.LineBreakMode = Xamarin.Forms.LineBreakMode.NoWrap;
            // Removing the old entry keeps one label per ClassId, so later lookups find the label
            // from the latest redraw.
            if (tblist.Any(x => x.ClassId == tb.ClassId))
            {
                tblist.Remove(tblist.FirstOrDefault(x => x.ClassId == tb.ClassId));
            }

            tblist.Add(tb);
            return tb;
        }
        /// <summary>
        /// onLoad runs only on the first appearance; later appearances keep the chart as it was
        /// drawn.
        /// </summary>
        protected override void OnAppearing()
        {


            if (!appear)
            {
                onLoad();
                appear = true;
            }
        }

        public void onLoad()
        {
            if (!appear)
            {
               
                if (isPrint)
                {
                    this.lblheading.IsVisible = false;
                }

                // Default state: both layers are shown, and only the transit layer draws vedh
                // lines.
                if (!blnModelPrint)
                {
                    chkBirth.IsChecked = true;
                    chkTransit.IsChecked = true;
                    chkVedhBirth.IsChecked = false;
                    chkVedhTransit.IsChecked = true;
                }
                else
                {
                    // The split values are "1" to "4", and none of them equals "false", so this
                    // branch checks all four boxes.
                    var arrChk = "1,2,3,4,5,6,7,8,9,10,11,12,13".Split(',');
                    chkBirth.IsChecked = (arrChk[0] == "false") ? false : true;
                    chkTransit.IsChecked = (arrChk[1] == "false") ? false : true;
                    chkVedhBirth.IsChecked = (arrChk[2] == "false") ? false : true;
                    chkVedhTransit.IsChecked = (arrChk[3] == "false") ? false : true;
                }
                // Setting the flag only after the boxes are set means their handlers did not
                // redraw during setup; OnAppearing sets it again after onLoad returns.
                appear = true;
                // The first load passes true and fetches the birth and transit positions from the
                // server (Horo/getSBC). Later redraws pass false and redraw the lists fetched then.
                LoadSBC(true);

            }
        }
        void startindicator()
        {
            // Uses the platform's IActivityIndicator service to show a loading page with the text
            // "Loading...".
            DependencyService.Get<torsaTro.Interfaces.IActivityIndicator>().ShowLoadingPage("Loading...");
        }
        void stopindicator()
        {
            DependencyService.Get<torsaTro.Interfaces.IActivityIndicator>().HideLoadingPage();
        }

        /// <summary>
        /// Resolves the chart rows and the bounds passed to filterDictionary, builds the position
        /// arrays, and then either builds a print string or redraws both layers. GetValues matters
        /// only for Prasna and Divisional charts in the normal branch: true parses the house
        /// records from the chart and saves them, and false reloads the saved copy.
        /// </summary>
        public async void LoadUC(bool GetValues)
        {
            if (!blnModelPrint)
            {
                string start = "BirthDate";
                string end = "CelestialBodies";
                string forYear = "";
                var list = new List<HousePosition>();

                if (isPrint)
                {
                    // In print mode the "Sun Sign" chart is always used; without such an entry the
                    // method returns before anything is drawn.
                    if (AstroClasses.clsAstroCalc.dtItems.Where(x => x.chartName == "Sun Sign").Count() < 1)
                        return;

                    lstChartBirth = AstroClasses.clsAstroCalc.dtItems.FirstOrDefault(x => x.chartName == "Sun Sign").ChartData;
                    start = "BirthDate";
                    end = "CelestialBodies";
                }
                else
                {
                    var chart = torsaTro.Gen_Classes.clsGen.getLocalValue("SelectedChart");

                    // Returns without drawing if no chart carries the name held in the
                    // "SelectedChart" local value.
                    if (AstroClasses.clsAstroCalc.dtItems.Where(x => x.chartName == chart).Count() < 1)
                        return;

                    lstChartBirth = AstroClasses.clsAstroCalc.dtItems.FirstOrDefault(x => x.chartName == chart).ChartData;

                    // The start bound comes from the "btnSBCleft" local value, except for "Sun
                    // Sign", which always starts at "BirthDate".
                    start = torsaTro.Gen_Classes.clsGen.getLocalValue("btnSBCleft");

                    if (chart == "Sun Sign")
                    {
                        start = "BirthDate";
                    }

                    // Only Prasna and Divisional charts build a house list. A Prasna chart ends at
                    // "CelestialBodies", and a Divisional chart ends at the chart entry's result
                    // value.
                    if (chart.Contains("Prasna") || chart.Contains("Divisional"))
                    {
                        if (chart.Contains("Prasna"))
                        {
                            end = "CelestialBodies";
                        }
                        else
                        {
                            end = AstroClasses.clsAstroCalc.dtItems.FirstOrDefault(x => x.chartName == chart).result;
                        }

                        int year = DateTime.Now.Date.Year;
                        if (GetValues)
                        {
                            // The first row's chartvalue decodes to records separated by '|', each
                            // holding "start,end,planets". Every record needs all three fields, or
                            // the indexing throws.
                            var items = torsaTro.Gen_Classes.clsGen.getFileFromString(lstChartBirth[0]["chartvalue"]).Split('|').ToList();
                            foreach (var i in items)
                            {
                                var arr = i.Split(',').ToList();
                                var h = new HousePosition();
                                h.StartHouse = Convert.ToDouble(arr[0]);
                                h.EndHouse = Convert.ToDouble(arr[1]);
                                h.PlanetsInHouse = arr[2];
                                list.Add(h);
                            }
                            // On this path the year is taken from the birth date; on the reload
                            // path it stays the current year.
                            year = AstroClasses.clsAstroCalc.HousePositionLongData.BirthDate.Date.Year;
                            torsaTro.Gen_Classes.clsGen.setLocalValue("SBCEnd", AstroClasses.clsAstroCalc.dtItems.FirstOrDefault(x => x.chartName == chart).result);
                            // The records are saved sorted by their integer StartHouse, together
                            // with the end bound in "SBCEnd", so a call with GetValues false can
                            // reload them without parsing the chart again.
                            torsaTro.Gen_Classes.clsGen.saveBlobJson("HouseHouse", list.OrderBy(x => Convert.ToInt16(x.StartHouse)).ToList());
                        }
                        else
                        {
                            var hh = await torsaTro.Gen_Classes.clsGen.readBlobJson("HouseHouse");
                            end = torsaTro.Gen_Classes.clsGen.getLocalValue("SBCEnd");
                            list = Newtonsoft.Json.JsonConvert.DeserializeObject<List<HousePosition>>(hh);
                        }
                        // If the stored BirthDate text contains the year, forYear becomes that
                        // year and every EndHouse becomes StartHouse + 30 (for example, 60 gives
                        // 90). Otherwise forYear is "noBD" and the records are left unchanged.
                        list.ForEach(x =>
                        {
                            if (Gen_Classes.clsGen.getLocalValue("BirthDate").Contains(year.ToString()))
                            {
                                forYear = year.ToString();
                                x.EndHouse = (x.StartHouse + 30);
                            }
                            else
                            {
                                forYear = "noBD";
                            }
                        });
                    }
                    else
                    {
                        end = "CelestialBodies";
                    }
                }
                // Keeps rows whose "name" equals the "selectedVM" local value, which is read again
                // each time the filter is evaluated.
                System.Linq.Expressions.Expression<Func<Dictionary<string, string>, bool>> where = (Dictionary<string, string> x) => x["name"] == Gen_Classes.clsGen.getLocalValue("selectedVM");
                var order = "Desc";
                var sorton = "chartvalue";

                var dict = AstroClasses.clsAstroCalc.filterDictionary(lstChartBirth, where, start, end, order, sorton, true, "1");
                // The returned string is what assignPP parses into ppBirth1, and in print mode it
                // is split into parameters.
                var str = torsaTro.AstroClasses.clsNakshatra.ConvertSBCtoCordinates(
                                   AstroClasses.clsAstroCalc.getASCSignAndValue(dict, list, forYear),
                                    AstroClasses.clsAstroCalc.HousePositionLongData);


                ppBirth1 = AstroClasses.clsAstroCalc.assignPP(str);
                ppBirth2 = AstroClasses.clsAstroCalc.getPlanetCorrection(ppBirth1);
                // Both layers share one list and one pair of arrays, so they place labels at the
                // same positions and differ only in color and visibility.
                lstChartTransit = lstChartBirth;
                ppTransit1 = ppBirth1;
                ppTransit2 = ppBirth2;
                
                if (isPrint)
                {
                    // Brackets and quotes are stripped before splitting on commas; at least 13
                    // values must remain, or the indexing throws.
                    str = str.Replace("[", "").Replace("]", "").Replace("\"", "");
                    var s = str.Split(',');
                  
                    var url = "http://charts.example/online/print/sss?s=" + s[0] + "&p1=" + s[0] + "&p2=" + s[1] + "&p3=" + s[2] + "&p4=" + s[3] + "&p5=" + s[4] +
                             "&p6=" + s[5] + "&p7=" + s[6] + "&p8=" + s[7] + "&p9=" + s[8] + "&p10=" + s[9] + "&p11=" + s[10] +
                             "&p12=" + s[11] + "&p13=" + s[12] + "&w=0.0";
                    return;
                }
                else
                {
                    // Panels, lines and line keys are cleared before drawing. Birth is drawn
                    // before transit, so in each panel the transit labels follow the birth labels.
                    ClearAllstkpnls();
                    lineOnved.Clear();
                    loadPP(AstroClasses.clsAstroCalc.getChartDetailsPosition(lstChartBirth), "Birth", chkBirth.IsChecked, torsaTro.Gen_Classes.clsGen.convertBrushToColor(torsaTro.Gen_Classes.clsGen.getStaticColor("5")));
                    loadPP(AstroClasses.clsAstroCalc.getChartDetailsPosition(lstChartTransit), "Transit", chkTransit.IsChecked, torsaTro.Gen_Classes.clsGen.convertBrushToColor(torsaTro.Gen_Classes.clsGen.getStaticColor("2")));
                }
            }
            else
            {

                // Model branch: the chart comes from "selectedModelChart" with no check that it
                // exists. Its house records are always parsed from "selectedModelChartHouse",
                // whatever GetValues is.
                var start = "BirthDate";
                var end = "CelestialBodies";
                var forYear = "";
                var list = new List<HousePosition>();



                var chart = torsaTro.Gen_Classes.clsGen.getLocalValue("selectedModelChart");
                lstChartBirth = AstroClasses.clsAstroCalc.dtItems.FirstOrDefault(x => x.chartName == chart).ChartData;
                if (AstroClasses.clsAstroCalc.dtItems.FirstOrDefault(x => x.chartName == chart).chartName.Contains("Sun Sign"))
                {
                    start = "BirthDate";
                }

                if (AstroClasses.clsAstroCalc.dtItems.FirstOrDefault(x => x.chartName == chart).chartName.Contains("Prasna") ||
                    AstroClasses.clsAstroCalc.dtItems.FirstOrDefault(x => x.chartName == chart).chartName.Contains("Divisional"))
                {
                    if (AstroClasses.clsAstroCalc.dtItems.FirstOrDefault(x => x.chartName == chart).chartName.Contains("Prasna"))
                    {
                        end = "CelestialBodies";
                    }
                    else
                    {
                        end = AstroClasses.clsAstroCalc.dtItems.FirstOrDefault(x => x.chartName == chart).result;
                    }

                    var year = DateTime.Now.Date.Year;
                    var items = torsaTro.Gen_Classes.clsGen.getFileFromString(torsaTro.Gen_Classes.clsGen.getLocalValue("selectedModelChartHouse")).Split('|').ToList();
                    foreach (var i in items)
                    {
                        var arr = i.Split(',').ToList();
                        var h = new HousePosition();
                        h.StartHouse = Convert.ToDouble(arr[0]);
                        h.EndHouse = Convert.ToDouble(arr[1]);
                        h.PlanetsInHouse = arr[2];
                        list.Add(h);
                    }
                    year = AstroClasses.clsAstroCalc.HousePositionLongData.BirthDate.Date.Year;
                    torsaTro.Gen_Classes.clsGen.setLocalValue("SBCEnd", AstroClasses.clsAstroCalc.dtItems.FirstOrDefault(x => x.chartName == chart).result);
                    torsaTro.Gen_Classes.clsGen.saveBlobJson("HouseHouse", list.OrderBy(x => Convert.ToInt16(x.StartHouse)).ToList());

                    list.ForEach(x =>
                    {
                        if (Gen_Classes.clsGen.getLocalValue("BirthDate").Contains(year.ToString()))
                        {
                            forYear = year.ToString();
                            x.EndHouse = (x.StartHouse + 30);
                        }
                        else
                        {
                            forYear = "noBD";
                        }
                    });
                }
                else
                {
                    end = "CelestialBodies";
                }



                // This filter reads "selectedVM" from Xamarin.Essentials preferences, using an
                // empty string as the default.
                System.Linq.Expressions.Expression<Func<Dictionary<string, string>, bool>> where = (Dictionary<string, string> x) => x["name"] == Xamarin.Essentials.Preferences.Get("selectedVM", "");
                var order = "Desc";
                var sorton = "chartvalue";

                var dict = AstroClasses.clsAstroCalc.filterDictionary(lstChartBirth, where, start, end, order, sorton, true, "1");
                // This branch always passes "noBD" and an extra false to ConvertSBCtoCordinates.
                var str = torsaTro.AstroClasses.clsNakshatra.ConvertSBCtoCordinates(
                                    AstroClasses.clsAstroCalc.getASCSignAndValue(dict, list, "noBD"),
                                    AstroClasses.clsAstroCalc.HousePositionLongData, false);


                ppBirth1 = AstroClasses.clsAstroCalc.assignPP(str);
                ppBirth2 = AstroClasses.clsAstroCalc.getPlanetCorrection(ppBirth1);
                lstChartTransit = lstChartBirth;
                ppTransit1 = ppBirth1;
                ppTransit2 = ppBirth2;


                if (isPrint)
                {
                    str = str.Replace("[", "").Replace("]", "").Replace("\"", "");
                    var s = str.Split(',');
                    // This query starts with "s=0" rather than with the first value.
                    var url = "http://charts.example/online/print/sss?s=0&p1=" + s[0] + "&p2=" + s[1] + "&p3=" + s[2] + "&p4=" + s[3] + "&p5=" + s[4] +
                             "&p6=" + s[5] + "&p7=" + s[6] + "&p8=" + s[7] + "&p9=" + s[8] + "&p10=" + s[9] + "&p11=" + s[10] +
                             "&p12=" + s[11] + "&p13=" + s[12] + "&w=0.0";
                    return;
                }
                else
                {
                    ClearAllstkpnls();
                    lineOnved.Clear();
                    // In model mode the layers use fixed colors, red for birth and blue for
                    // transit.
                    loadPP(AstroClasses.clsAstroCalc.getChartDetailsPosition(lstChartBirth), "Birth", chkBirth.IsChecked, Color.Red);
                    loadPP(AstroClasses.clsAstroCalc.getChartDetailsPosition(lstChartTransit), "Transit", chkTransit.IsChecked, Color.Blue);
                }
            }
        }
        /// <summary>
        /// Sets the visibility of labels tbplt{prefix}0 to tbplt{prefix}12 on the main thread and
        /// recolors each matching label in the other layer. Only labels that exist are touched, and
        /// the matching label in the other layer must exist too.
        /// </summary>
        void ChangeVisibility(string prefix, bool vis)
        {

            // This is worked out before the dispatch, so it reflects the check boxes at the time
            // of the call.
            bool blnuseColors = false;
            if (!chkBirth.IsChecked || !chkTransit.IsChecked)
            {
                blnuseColors = true;
            }

            Dispatcher.BeginInvokeOnMainThread(() => {
                for (int i = 0; i <= 12; i++)
                {
                    var tb = (Label)this.FindByName("tbplt" + prefix + i);
                    if (tb != null)
                    {
                        var sw = (prefix == "Birth" ? "Transit" : "Birth");
                        var tbother = (Label)this.FindByName("tbplt" + sw + i);
                        
                        // While either layer is hidden, the other layer's labels take per-planet
                        // colors; otherwise birth labels are red and transit labels blue.
                        if (blnuseColors)
                        {
                            tbother.TextColor = torsaTro.Gen_Classes.clsGen.getPlanetColor(i.ToString());
                        }
                        else
                        {
                            tb.TextColor = (prefix == "Birth" ? Xamarin.Forms.Color.Red : Xamarin.Forms.Color.Blue);
                            tbother.TextColor = (prefix == "Birth" ? Xamarin.Forms.Color.Blue : Xamarin.Forms.Color.Red);
                        }

                        tb.IsVisible = vis;
                    }
                }
            });
        }

        void WchangedtTransit_dtChnage(object sender, EventArgs e)
        {
           
        }

        void btnApply_clicked(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Returns at once if the canvas is not built yet. Otherwise it removes every line from
        /// uicanvas and empties panels stkN1C1 to stkN28C4.
        /// </summary>
        void ClearAllstkpnls()
        {
            if (uicanvas == null)
                return;

            // The lines are copied with ToList first, so removing them does not change the
            // collection that is being enumerated.
            uicanvas.Children.OfType<Xamarin.Forms.Shapes.Line>().ToList().ForEach(x => { uicanvas.Children.Remove(x); });
           
            for (int i = 1; i <= 28; i++)
            {
                for (int ii = 1; ii <= 4; ii++)
                {
                    var stkpnl = (StackLayout)this.FindByName("stkN" + i + "C" + ii);
                    if (stkpnl != null)
                    {
                        
                        for (int iii = 0; iii < stkpnl.Children.Count; iii++)
                        {
                            var c = stkpnl.Children[iii];
                            if (c != null)
                            {
                                if (c is Label)
                                {
                                    if (((Label)c).ClassId.Contains("lblplt"))
                                    {
                                    }
                                }
                            }
                        }
                        stkpnl.Children.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Adds the view's X and Y to those of each ancestor, up to the element whose parent is the
        /// App. For example, a view at (10,5) inside a grid at (100,50) inside a layout at (0,40)
        /// gives (110,95). Every ancestor in between must be a VisualElement for the cast to work.
        /// </summary>
        public Point GetScreenCoordinates(VisualElement view)
        {
            var x = view.X;
            var y = view.Y;
            if (view.Parent.GetType() != typeof(App))
            {
                var parent = (VisualElement)view.Parent;

                while (parent != null)
                {
                    x += parent.X;
                    y += parent.Y;

                    if (parent.Parent.GetType() == typeof(App))
                    {
                        parent = null;
                    }
                    else
                    {
                        parent = (VisualElement)parent.Parent;
                    }
                }
            }

            return new Point(x, y);
        }

    }
}
