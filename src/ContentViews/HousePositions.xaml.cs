/*
 * Builds a grid of house cusp rows. Each dictionary in lst supplies one row: sign, degree,
 * nakshatra and pad text. For its sign lord, nakshatra lord and sub lord, the row shows the lord's
 * name and the houses that lord signifies. Signification arrays are recomputed from lstpp with the
 * current rotate value into dictsignification before every grid load, so getSignifications must
 * run before loadBhav. House-number labels are gathered in lstlblsignifications and shown or
 * hidden by showsignifications, which also resizes the lord columns and the view width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HousePositions : ContentView
    {
        /// <summary>
        /// Collects every house-number label made by getsignificationandPlanet, so
        /// showSignifications can toggle them all without rebuilding the grid.
        /// </summary>
        List<Label> lstlblsignifications = new List<Label>();
        
        private string[] plnames;
        /// <summary>
        /// Passed to clsSignificators.getSignificationPL when significations are computed; a new
        /// value shows only after rotationPosition reloads.
        /// </summary>
        public int rotate = 0;
        public bool showsignifications = false;
        /// <summary>
        /// Keyed by planet index 0 to 12; index 0 of each array is shown with a leading "+", and
        /// later non-zero entries are shown as further houses.
        /// </summary>
        public Dictionary<int, int[]> dictsignification;
        List<Dictionary<string, string>> lst;
        List<Dictionary<string, string>> lstpp;
        public HousePositions(List<Dictionary<string, string>> lst, List<Dictionary<string, string>> lstpp, string heading = "")
        {
            InitializeComponent();

            if (!string.IsNullOrEmpty(heading))
            {
                lblhP.Text = heading;
            }

            lblh0.Text = clsLanguage.getLanguageString("Bhav");
            lblh1.Text = clsLanguage.getLanguageString("Sign");
            lblh3.Text = clsLanguage.getLanguageString("D:M:S");
            lblh2.Text = clsLanguage.getLanguageString("Lord");
            lblh4.Text = clsLanguage.getLanguageString("Nak");
            lblh5.Text = clsLanguage.getLanguageString("Pad");
            lblh6.Text = clsLanguage.getLanguageString("NL");
            lblh7.Text = clsLanguage.getLanguageString("SL");

            this.lst = lst;
            this.lstpp = lstpp;
            // The default heading is applied only when no heading was passed, so a caller's
            // heading set above is kept.
            if (string.IsNullOrEmpty(heading))
                lblhP.Text = clsLanguage.getLanguageString("House Positions") + " (" + clsLanguage.getLanguageString("Chalit") + ")";
            // Must precede loadBhav, because getsignificationandPlanet reads dictsignification.
            getSignifications(lstpp);
            loadBhav(lst);
        }

        public void rotationPosition()
        {
            getSignifications(lstpp);
            loadBhav(lst);
        }

        private void getSignifications(List<Dictionary<string, string>> lst)
        {
            dictsignification = new Dictionary<int, int[]>();
            // Only keys 0 through 12 exist, so every lord value in the row dictionaries must parse
            // into that range. For any other key, FirstOrDefault yields a null array and arr[0]
            // fails.
            for (int a = 0; a < 13; a++)
            {
                dictsignification.Add(a, clsSignificators.getSignificationPL(a, lst, rotate, false));
            }
        }

        private void loadBhav(List<Dictionary<string, string>> lst)
        {
            // Removes the labels and stacks from a previous load so a reload doesn't stack
            // duplicates; children tagged ClassId "NA" stay in place.
            var lbl = gridhousepos.Children.OfType<Label>().Where(x => x.ClassId != "NA").ToList();
            lbl.ForEach(x => gridhousepos.Children.Remove(x));
            var lstack = gridhousepos.Children.OfType<StackLayout>().Where(x => x.ClassId != "NA").ToList();
            lstack.ForEach(x => gridhousepos.Children.Remove(x));

            var nakNames = clsAstroCalc.getNakNames();
            plnames = clsAstroCalc.getPlanetNames();
            var rashiNames = clsAstroCalc.getRashiNames();

            // Data rows start at i + 1 because row 0 holds the headers. "Rashi" and "Nakshatra"
            // must parse to valid indexes into their name arrays.
            for (int i = 0; i < lst.Count; i++)
            {
                var dic = lst[i];
                var signloard = dic["SignLord"];
                var nakLord = dic["NakshatraLord"];
                var sublord = dic["SubLord"];

                setLabel(rashiNames[Convert.ToInt32(dic["Rashi"])], i + 1, 1, gridhousepos);
                setLabel(dic["Degree"], i + 1, 2, gridhousepos);
                setLabel(nakNames[Convert.ToInt32(dic["Nakshatra"])], i + 1, 3, gridhousepos);
                setLabel(dic["Pad"], i + 1, 4, gridhousepos);

                // Runs on every row, but the result depends only on showsignifications.
                setWidhtofColumns();

                // Each lord spans three columns: the sign lord uses 5 to 7, the nakshatra lord 8
                // to 10 and the sub lord 11 to 13. Within each group, the columns hold the planet
                // name, the first house, then the remaining houses.
                setStack(getsignificationandPlanet(signloard, rotate, false), i + 1, 5, true);
                setStack(getsignificationandPlanet(nakLord, rotate, false), i + 1, 8, true);
                setStack(getsignificationandPlanet(sublord, rotate, false), i + 1, 11, true);

            }

            // Applies the current flag to the labels just created, since they start visible.
            lstlblsignifications.ForEach(x=> x.IsVisible = showsignifications);
        }

        private void setWidhtofColumns()
        {
            if (showsignifications)
            {
                collord1.Width = 25;
                collord1_1.Width = 40;

                colNL1.Width = 25;
                colNL1_1.Width = 40;

                colSL1.Width = 25;
                colSL1_1.Width = 40;

                bv1.IsVisible = true;
                bv3.IsVisible = true;
                bv2.IsVisible = true;

                this.WidthRequest = 575;
            }
            else
            {
                // Zero width hides these columns while every element keeps its grid position, so
                // toggling needs no rebuild.
                var width = new GridLength(0);
                collord1.Width = width;
                collord1_1.Width = width;

                colNL1.Width = width;
                colNL1_1.Width = width;

                colSL1.Width = width;
                colSL1_1.Width = width;

                bv1.IsVisible = false;
                bv3.IsVisible = false;
                bv2.IsVisible = false;

                this.WidthRequest = 400;
            }
        }

        public void showSignifications()
        {
            lstlblsignifications.ForEach(x => x.IsVisible = showsignifications);
            setWidhtofColumns();
        }

        void setStack(List<Label> lst, int row, int col, bool addplanet = true)
        {
            // With addplanet false, column col is left empty.
            if (addplanet)
                SetItemtoGrid(lst[0], row, col);
            SetItemtoGrid(lst[1], row, col + 1);
            var stac = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal,
            };
            // Entries from index 2 on are the extra houses, grouped in one horizontal stack in col
            // + 2.
            for (int i = 2; i < lst.Count(); i++)
                stac.Children.Add(lst[i]);
            SetItemtoGrid(stac, row, col + 2);
        }

        void SetItemtoGrid(View element, int row, int col)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, col);
            gridhousepos.Children.Add(element);
        }

        private void setLabel(string str, int row, int col, Grid grid, bool addcolor = false)
        {

            var lbl = new Label() { Text = clsLanguage.getLanguageString(str), HorizontalTextAlignment = TextAlignment.Center };
            if (addcolor)
            {
                // On this path str must be a numeric planet index; the plnames name replaces the
                // translated text.
                lbl.Text = plnames[(Int16)(Convert.ToInt16(str))];
                lbl.TextColor = clsGen.getPlanetColor(str);
            }
            Grid.SetRow(lbl, row);
            Grid.SetColumn(lbl, col);
            grid.Children.Add(lbl);
        }

        public List<Label> getsignificationandPlanet(string planame, int rotate = 0, bool addrashi = false)
        {
            var lst = new List<Label>();
            // Parses the lord value as a planet index and takes its array from dictsignification.
            var arr = dictsignification.Where(x => x.Key == Convert.ToInt32(planame)).FirstOrDefault().Value;
            var lblPlanet = GetLable(planame, Color.Black, true);
            lst.Add(lblPlanet);

            var lblFirstHouse = GetLable("+" + arr[0].ToString(), Color.Black);
            lst.Add(lblFirstHouse);
            lstlblsignifications.Add(lblFirstHouse);

            var str = "";
            // The separator is empty only while x is 1, so a house at index 1 gets no comma.
            // Example: arr {3, 5, 0, 9} yields "+3", "5", ",9"; arr {3, 0, 7} yields "+3", ",7".
            for (int x = 1; x < arr.Count(); x++)
            {
                if (arr[x] != 0)
                {
                    var lblSignificators = GetLable(str + arr[x].ToString(), Color.Black);
                    lst.Add(lblSignificators);
                    lstlblsignifications.Add(lblSignificators);
                }

                str = ",";
            }
            return lst;
        }

        private Label GetLable(string str, Color cl, bool addcolor = false)
        {

            var lbl = new Label()
            {

                Text = clsLanguage.getLanguageString(str),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = cl
            };
            if (addcolor)
            {
                // The planet label shows the plnames entry in the planet's colour. House labels
                // instead get a -2 horizontal margin so the numbers sit tightly in their stack.
                lbl.Text = plnames[Convert.ToInt32(str)];
                lbl.TextColor = clsGen.getPlanetColor(str);
            }
            else
                lbl.Margin = new Thickness(-2, 0, -2, 0);
            return lbl;
        }
    }
}
