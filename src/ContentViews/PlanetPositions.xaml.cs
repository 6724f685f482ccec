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
    /// <summary>
    /// Table of planet positions, one row per planet row of the chart (getpp rows: keys Planet,
    /// Rashi, Degree, Nakshatra, Pad, SignLord, NakshatraLord, SubLord). Built like
    /// HousePositions: for the sign, star and sub lord the first signified house (Pos) and the
    /// other houses (Owns) follow when significations are shown.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanetPositions : ContentView
    {
        /// <summary>
        /// Raised when the Symbols box changes clsAppSettings.showunicodetext; the page rebuilds
        /// its views with the planet symbols.
        /// </summary>
        public event EventHandler showsymbols;
        /// <summary>
        /// Raised when the Sig box changes, so the page can show the significations of its house
        /// table as well.
        /// </summary>
        public event EventHandler showSignifications;
        /// <summary>
        /// Houses the chart is turned by (see NorthChart1.rotate); the significations are counted
        /// from that house on the next loadppres.
        /// </summary>
        public int rotate = 0;

        bool showoptions;
        bool loaded = false;
        string[] plnames;
        Dictionary<int, int[]> dictsignification;
        List<Label> lstlblsignifications = new List<Label>();

        /// <summary>
        /// showSunmoonrahuketu shows the Sig and Symbols options (the full table of the kundli
        /// pages); without them the table is plain.
        /// </summary>
        public PlanetPositions(List<Dictionary<string, string>> lst, string heading, bool showSunmoonrahuketu)
        {
            InitializeComponent();
            lblhP.Text = heading;
            showoptions = showSunmoonrahuketu;
            stkOptions.IsVisible = showoptions;
            chkSymbols.IsChecked = clsAppSettings.showunicodetext;

            lblh0.Text = clsLanguage.getLanguageString("Planet");
            lblh1.Text = clsLanguage.getLanguageString("Sign");
            lblh3.Text = clsLanguage.getLanguageString("D:M:S");
            lblh2.Text = clsLanguage.getLanguageString("RL");
            lblh4.Text = clsLanguage.getLanguageString("Nak");
            lblh5.Text = clsLanguage.getLanguageString("Pad");
            lblh6.Text = clsLanguage.getLanguageString("NL");
            lblh7.Text = clsLanguage.getLanguageString("SL");
            lblSig.Text = clsLanguage.getLanguageString("Sig");
            lblSymbols.Text = clsLanguage.getLanguageString("Symbols");

            loadppres(lst);
            loaded = true;
        }

        /// <summary>
        /// (Re)builds the rows; the significations are taken afresh with the current rotate.
        /// </summary>
        public void loadppres(List<Dictionary<string, string>> lst)
        {
            var cells = gridpp.Children.Where(x => x.ClassId != "NA" && Grid.GetRow(x) > 0).ToList();
            cells.ForEach(x => gridpp.Children.Remove(x));
            while (gridpp.RowDefinitions.Count > 1)
                gridpp.RowDefinitions.RemoveAt(1);
            lstlblsignifications.Clear();

            plnames = clsAstroCalc.getPlanetNames();
            var rashiNames = clsAstroCalc.getRashiNames();
            var nakNames = clsAstroCalc.getNakNames();

            if (showoptions)
            {
                dictsignification = new Dictionary<int, int[]>();
                for (int a = 0; a < 13; a++)
                {
                    dictsignification.Add(a, clsSignificators.getSignificationPL(a, lst, rotate, false));
                }
            }

            for (int i = 0; i < lst.Count; i++)
            {
                var dic = lst[i];
                int row = i + 1;
                gridpp.RowDefinitions.Add(new RowDefinition { Height = 25 });

                var lblPlanet = getLabel(plnames[Convert.ToInt32(dic["Planet"])]);
                lblPlanet.TextColor = clsGen.getPlanetColor(dic["Planet"]);
                lblPlanet.HorizontalTextAlignment = TextAlignment.Start;
                setItemtoGrid(lblPlanet, row, 0);
                setItemtoGrid(getLabel(rashiNames[Convert.ToInt32(dic["Rashi"])]), row, 1);
                setItemtoGrid(getLabel(dic["Degree"]), row, 2);
                setItemtoGrid(getLabel(nakNames[Convert.ToInt32(dic["Nakshatra"])]), row, 3);
                setItemtoGrid(getLabel(dic["Pad"]), row, 4);

                setLord(dic["SignLord"], row, 5);
                setLord(dic["NakshatraLord"], row, 8);
                setLord(dic["SubLord"], row, 11);
            }
            setSignifications();
        }

        /// <summary>
        /// Lord name at col; with significations its first house at col+1 ("+h") and the other
        /// houses side by side at col+2.
        /// </summary>
        void setLord(string plno, int row, int col)
        {
            var lblLord = getLabel(plnames[Convert.ToInt32(plno)]);
            lblLord.TextColor = clsGen.getPlanetColor(plno);
            setItemtoGrid(lblLord, row, col);
            if (!showoptions)
                return;

            var arr = dictsignification[Convert.ToInt32(plno)];
            var lblFirst = getLabel("+" + arr[0].ToString());
            lstlblsignifications.Add(lblFirst);
            setItemtoGrid(lblFirst, row, col + 1);

            var stac = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            var str = "";
            for (int x = 1; x < arr.Length; x++)
            {
                if (arr[x] != 0)
                {
                    var lbl = getLabel(str + arr[x].ToString());
                    lbl.Margin = new Thickness(-2, 0, -2, 0);
                    lstlblsignifications.Add(lbl);
                    stac.Children.Add(lbl);
                }
                str = ",";
            }
            setItemtoGrid(stac, row, col + 2);
        }

        /// <summary>
        /// Shows or collapses the Pos/Owns columns after the Sig box.
        /// </summary>
        void setSignifications()
        {
            bool show = showoptions && chkSignifications.IsChecked;
            lstlblsignifications.ForEach(x => x.IsVisible = show);
            foreach (var lbl in new Label[] { lblh2p, lblh2o, lblh6p, lblh6o, lblh7p, lblh7o })
                lbl.IsVisible = show;
            colRL1.Width = show ? 25 : 0;
            colRL1_1.Width = show ? 40 : 0;
            colNL1.Width = show ? 25 : 0;
            colNL1_1.Width = show ? 40 : 0;
            colSL1.Width = show ? 25 : 0;
            colSL1_1.Width = show ? 40 : 0;
        }

        Label getLabel(string text)
        {
            return new Label
            {
                Text = text,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.Black
            };
        }

        void setItemtoGrid(View element, int row, int col)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, col);
            gridpp.Children.Add(element);
        }

        void chkSignifications_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (!loaded)
                return;
            setSignifications();
            showSignifications?.Invoke(this, e);
        }

        void chkSymbols_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (!loaded)
                return;
            clsAppSettings.showunicodetext = chkSymbols.IsChecked;
            showsymbols?.Invoke(this, e);
        }
    }
}
