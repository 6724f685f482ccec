/*
 * Builds a North Indian birth chart view entirely in code and fills it from a list of planet rows.
 * InitializeComponent creates the header toggles, the sign-number strips around a square grid, a
 * background image and twelve tappable house labels. The data constructor then sizes the square,
 * and drawChart adds the chart lines and places the labels. plotChart writes the sign numbers and
 * each planet's name into its house. The fields ascRashi, rashino and rotate are shared by both
 * plotting steps. A tap on a house changes rotate and raises rotateChart, and a tap elsewhere on
 * the chart resets it.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using torsaTro;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Models;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorthChart1 : ContentView
    {
        private torsaTro.Render.ViewRender mainStack;
        private Label lblChartName;
        private CheckBox chkboxHouse;
        private CheckBox chkboxDeg;
        private Label lblD;
        private CheckBox chkboxMin;
        private Label lblM;
        private Grid maingrid;
        private Label lblh1;
        private Label lblh2;
        private Label lblh3;
        private Label lblh4;
        private Label lblh5;
        private Label lblh6;
        private Label lblh7;
        private Label lblh8;
        private Label lblh9;
        private Label lblh10;
        private Label lblh11;
        private Label lblh12;
        private AbsoluteLayout absolute;
        /// <summary>
        /// Background image; it is the first child of absolute, which drawChart relies on when
        /// inserting lines after it.
        /// </summary>
        private FFImageLoading.Forms.CachedImage imgchartT;
        private Label lblhouse1;
        private Label lblhouse2;
        private Label lblhouse3;
        private Label lblhouse4;
        private Label lblhouse5;
        private Label lblhouse6;
        private Label lblhouse7;
        private Label lblhouse8;
        private Label lblhouse9;
        private Label lblhouse10;
        private Label lblhouse11;
        private Label lblhouse12;
        private StackLayout stkDetailed;

        public NorthChart1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised after a tap has turned the chart, so that pages can turn their planet and house
        /// tables with it (kund reads rotate).
        /// </summary>
        public event EventHandler rotateChart;
        /// <summary>
        /// How many houses the chart is turned: 0 is the natal position, n puts natal house n+1
        /// in the first house.
        /// </summary>
        public int rotate = 0;

        /// <summary>
        /// Rows being plotted; it stays null when the parameterless constructor is used, and the
        /// handlers check for that before replotting.
        /// </summary>
        List<Dictionary<string, string>> lstChart;
        /// <summary>
        /// Drives which house each planet lands in, while rashino drives only the printed sign
        /// numbers, so setRashiNo can change the numbers without moving planets.
        /// </summary>
        int ascRashi;
        int rashino;
        Tooltype type;
        bool blnFixedHouses;
        string[] plnames;
        /// <summary>
        /// Index i holds house i+1; drawChart, plotChart and the tap handler all rely on this
        /// order.
        /// </summary>
        Label[] lblHouses;
        Label[] lblRashis;

        bool _blnShowCheckbox;
        /// <summary>
        /// Shows the "House Degree" check box (binding source of the header).
        /// </summary>
        public bool blnShowCheckbox
        {
            get { return _blnShowCheckbox; }
            // Raising the change lets the header check box and its label, bound to this name, show
            // or hide.
            set { _blnShowCheckbox = value; OnPropertyChanged(nameof(blnShowCheckbox)); }
        }

        bool _showPanel = true;
        /// <summary>
        /// Shows the sign numbers around the chart; follows the "House Degree" check box.
        /// </summary>
        public bool showPanel
        {
            get { return _showPanel; }
            set { _showPanel = value; OnPropertyChanged(nameof(showPanel)); }
        }

        /// <summary>
        /// North Indian chart of the rows in lst (keys "Planets", "Rashi" 0-11, "Degree" d:m:s).
        /// ascRashi is the sign (1-12) of the first house; each planet stands in the house its
        /// sign falls in, counted from that sign. The chart is square: the smaller of the given
        /// positive sizes, 370 when none is given. blnHideOptions hides the D/M toggles;
        /// blnFixedHouses keeps the houses from being turned by a tap (Lal Kitab charts).
        /// </summary>
        public NorthChart1(List<Dictionary<string, string>> lst, int ascRashi, string heading, bool blnShowCheckbox, double heightReq, double widthReq, Tooltype type, bool blnHideOptions = false, bool blnFixedHouses = false)
        {
            InitializeComponent();
            // The header and the sign strips bind to blnShowCheckbox and showPanel, so this view
            // must be their binding source.
            BindingContext = this;
            this.blnShowCheckbox = blnShowCheckbox;
            this.lstChart = lst;
            this.ascRashi = ascRashi;
            this.rashino = ascRashi;
            this.type = type;
            this.blnFixedHouses = blnFixedHouses;
            plnames = clsAstroCalc.getPlanetNames(true);

            lblChartName.Text = heading;
            lblChartName.IsVisible = !string.IsNullOrEmpty(heading);
            chkboxDeg.IsVisible = !blnHideOptions;
            lblD.IsVisible = !blnHideOptions;

            // These arrays must be built before drawChart, which positions lblHouses.
            lblHouses = new Label[] { lblhouse1, lblhouse2, lblhouse3, lblhouse4, lblhouse5, lblhouse6, lblhouse7, lblhouse8, lblhouse9, lblhouse10, lblhouse11, lblhouse12 };
            lblRashis = new Label[] { lblh1, lblh2, lblh3, lblh4, lblh5, lblh6, lblh7, lblh8, lblh9, lblh10, lblh11, lblh12 };

            // Takes the smaller of the positive requested sizes: 400 and 0 give 400, 300 and 350
            // give 300, and two non-positive values give 370.
            double size = new double[] { heightReq, widthReq }.Where(x => x > 0).DefaultIfEmpty(370).Min();
            maingrid.HeightRequest = size;
            maingrid.WidthRequest = size;
            // The drawing area is 40 smaller than the grid, leaving a margin around it inside the
            // grid.
            drawChart(size - 40);

            plotChart();
        }

        /// <summary>
        /// Sign number of the first house (1-12); the other houses follow in order. Lal Kitab
        /// charts set 1, since their houses always carry the signs 1 to 12.
        /// </summary>
        public void setRashiNo(int rashiNo)
        {
            // Only the sign numbers are redrawn here; the planets stay in the houses computed from
            // ascRashi.
            rashino = rashiNo;
            plotRashiNos();
        }

        /// <summary>
        /// Lines of the North Indian chart (outer square, both diagonals and the inner diamond)
        /// and the place of each house label, for a chart of side s.
        /// </summary>
        void drawChart(double s)
        {
            absolute.HeightRequest = s;
            absolute.WidthRequest = s;
            imgchartT.HeightRequest = s;
            imgchartT.WidthRequest = s;

            // Ten lines: the four sides, the two diagonals and the four sides of the inner
            // diamond.
            var points = new double[][] {
                new double[] { 0, 0, s, 0 }, new double[] { s, 0, s, s }, new double[] { s, s, 0, s }, new double[] { 0, s, 0, 0 },
                new double[] { 0, 0, s, s }, new double[] { s, 0, 0, s },
                new double[] { s / 2, 0, s, s / 2 }, new double[] { s, s / 2, s / 2, s }, new double[] { s / 2, s, 0, s / 2 }, new double[] { 0, s / 2, s / 2, 0 } };
            // Starts at 1 because imgchartT is child 0, so the lines go into positions 1 to 10.
            int index = 1;
            foreach (var p in points)
            {
                // Input-transparent so that taps pass through a line to the label or layout below
                // it.
                var line = new Line { X1 = p[0], Y1 = p[1], X2 = p[2], Y2 = p[3], Stroke = Brush.Black, StrokeThickness = 1, InputTransparent = true };
                // After the background image and before the house labels, so taps reach the labels.
                absolute.Children.Insert(index++, line);
            }

            // Centre of each house (as a part of s): houses 1, 4, 7 and 10 are the diamonds, the
            // others the triangles between them, counted anticlockwise from the top.
            double[,] centres = { { 0.5, 0.25 }, { 0.25, 0.1 }, { 0.1, 0.25 }, { 0.25, 0.5 }, { 0.1, 0.75 }, { 0.25, 0.9 },
                                  { 0.5, 0.75 }, { 0.75, 0.9 }, { 0.9, 0.75 }, { 0.75, 0.5 }, { 0.9, 0.25 }, { 0.75, 0.1 } };
            for (int i = 0; i < 12; i++)
            {
                // Indexes 0, 3, 6 and 9 are houses 1, 4, 7 and 10. Those get a 0.3s square box,
                // and the triangles get a 0.2s by 0.16s box. For s = 330, house 1 is centred at
                // (165, 82.5) and gets bounds (115.5, 33, 99, 99).
                bool diamond = i % 3 == 0;
                double w = s * (diamond ? 0.3 : 0.2);
                double h = s * (diamond ? 0.3 : 0.16);
                var lbl = lblHouses[i];
                lbl.HorizontalTextAlignment = TextAlignment.Center;
                lbl.VerticalTextAlignment = TextAlignment.Center;
                // Replaces the font size of 16 set in CreateHouseLabel: 10 for small charts and 13
                // otherwise.
                lbl.FontSize = s < 250 ? 10 : 13;
                AbsoluteLayout.SetLayoutBounds(lbl, new Xamarin.Forms.Rectangle(centres[i, 0] * s - w / 2, centres[i, 1] * s - h / 2, w, h));
            }
        }

        void plotRashiNos()
        {
            for (int house = 1; house <= 12; house++)
            {
                // Gives the sign in a house, counted on from rashino and shifted by rotate. For
                // rashino 5, rotate 6 and house 1, (4+6+0) % 12 + 1 = 11. The extra +12 and % 12
                // keep the value in 0-11 if the sum goes negative.
                lblRashis[house - 1].Text = (((rashino - 1 + rotate + house - 1) % 12 + 12) % 12 + 1).ToString();
            }
        }

        /// <summary>
        /// Writes the sign numbers around the chart and the planets of each house (short name,
        /// with degree and minutes when D and M are checked, in the planet's colour).
        /// </summary>
        void plotChart()
        {
            plotRashiNos();
            for (int house = 1; house <= 12; house++)
            {
                // Every house is emptied first, so that replotting after a toggle or a turn does
                // not add planets twice.
                lblHouses[house - 1].FormattedText = new FormattedString();
            }

            foreach (var row in lstChart)
            {
                // Convert.ToInt32 throws on a non-numeric value, and a row missing a key throws
                // from the dictionary indexer. plno indexes plnames directly.
                int plno = Convert.ToInt32(row["Planets"]);
                int rashi = Convert.ToInt32(row["Rashi"]);
                // Uses the same count as plotRashiNos, so a planet lands in the house whose
                // printed sign is rashi+1. With ascRashi 5 and rashi 4, rotate 0 gives house 1;
                // rotate 6 gives (0-6) → -6 → 6, which is house 7.
                int house = (((rashi - (ascRashi - 1) - rotate) % 12) + 12) % 12 + 1;

                string text = plnames[plno];
                if (chkboxDeg.IsChecked && row.ContainsKey("Degree"))
                {
                    // A degree of "12:34:56" gives "<name> 12°" and, with minutes checked, "<name>
                    // 12°34'".
                    var dms = row["Degree"].Split(':');
                    text += " " + dms[0] + "°";
                    if (chkboxMin.IsChecked && dms.Length > 1)
                        text += dms[1] + "'";
                }

                var formatted = lblHouses[house - 1].FormattedText;
                // A newline span goes between planets sharing a house, but not before the first
                // one.
                if (formatted.Spans.Count > 0)
                    formatted.Spans.Add(new Span { Text = "\n" });
                formatted.Spans.Add(new Span { Text = text, TextColor = clsGen.getPlanetColor(plno.ToString()) });
            }

            stkDetailed.Children.Clear();
            // The note shows only while the chart is turned; rotate 6 reads Bhav 7 as Lagna, the
            // natal house now in first place.
            stkDetailed.IsVisible = rotate != 0;
            if (rotate != 0)
            {
                stkDetailed.Children.Add(new Label
                {
                    Text = clsLanguage.getLanguageString("Bhav") + " " + (rotate + 1).ToString() + " " + clsLanguage.getLanguageString("as Lagna"),
                    FontSize = 12,
                    TextColor = Color.Black
                });
            }
        }

        void chkboxHouse_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            showPanel = chkboxHouse.IsChecked;
        }

        void chkboxDeg_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Minutes are offered only together with degrees.
            chkboxMin.IsVisible = chkboxDeg.IsChecked;
            lblM.IsVisible = chkboxDeg.IsChecked;
            // Clearing minutes here raises chkboxMin's CheckedChanged when it was checked, which
            // replots once more.
            if (!chkboxDeg.IsChecked)
                chkboxMin.IsChecked = false;
            if (lstChart != null)
                plotChart();
        }

        void chkboxMin_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (lstChart != null)
                plotChart();
        }

        void cbDegree_Tapped(object sender, EventArgs e)
        {
            chkboxDeg.IsChecked = !chkboxDeg.IsChecked;
        }

        void cbMinutes_Tapped(object sender, EventArgs e)
        {
            chkboxMin.IsChecked = !chkboxMin.IsChecked;
        }

        /// <summary>
        /// A tap on the chart outside the house labels turns a turned chart back to its natal
        /// position.
        /// </summary>
        void absoluteLayout_Tapped(object sender, EventArgs e)
        {
            // Nothing to undo on a natal chart, or when no data was given.
            if (rotate == 0 || lstChart == null)
                return;
            rotate = 0;
            plotChart();
            rotateChart?.Invoke(this, e);
        }

        /// <summary>
        /// A tap on a house makes it the first house (e.g. the 7th for the partner's chart);
        /// rotate then counts the natal houses the chart is turned by.
        /// </summary>
        void lblRashi_TappedGesture(object sender, EventArgs e)
        {
            // Turning is disabled for charts with fixed houses and for the chart type that does
            // not rotate.
            if (lstChart == null || blnFixedHouses || type == Tooltype.lagnachartwithoutRotatio)
                return;
            // IndexOf gives -1 for an unknown sender, so house becomes 0. That case, and a tap on
            // the current first house, are ignored below.
            int house = Array.IndexOf(lblHouses, (Label)sender) + 1;
            if (house <= 1)
                return;
            // Turns add up modulo 12. For example, with rotate 6, tapping house 7 gives (6+6) % 12
            // = 0, which is back to natal.
            rotate = (rotate + house - 1) % 12;
            plotChart();
            rotateChart?.Invoke(this, e);
        }

        /// <summary>
        /// The heading label, for views that restyle it.
        /// </summary>
        protected Label HeadingLabel
        {
            get { return lblChartName; }
        }

        /// <summary>
        /// Order matters here. absolute must exist before CreateHouseLabel adds labels to it, and
        /// imgchartT is added first so it stays child 0. chkboxHouse is checked before its handler
        /// is attached, so showPanel keeps its default true.
        /// </summary>
        private void InitializeComponent()
        {
            var lblstyle = new Style(typeof(Label));
            lblstyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            Resources = new ResourceDictionary();
            Resources.Add("lblstyle", lblstyle);
            BackgroundColor = Color.White;

            mainStack = new torsaTro.Render.ViewRender { Margin = new Thickness(10, 0) };

            var headerStack = new StackLayout { Orientation = StackOrientation.Horizontal };

            lblChartName = new Label
            {
                Style = lblstyle,
                Margin = new Thickness(5, 5, 8, 0),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                TextDecorations = TextDecorations.Underline
            };
            headerStack.Children.Add(lblChartName);

            chkboxHouse = new CheckBox { HorizontalOptions = LayoutOptions.Start };
            chkboxHouse.SetBinding(IsVisibleProperty, "blnShowCheckbox");
            chkboxHouse.IsChecked = true;
            chkboxHouse.CheckedChanged += chkboxHouse_CheckedChanged;
            chkboxHouse.Margin = new Thickness(5, 0, -8, 0);
            headerStack.Children.Add(chkboxHouse);

            var lblHouseDegree = new Label
            {
                Text = "House Degree",
                Style = lblstyle,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            lblHouseDegree.SetBinding(IsVisibleProperty, "blnShowCheckbox");
            lblHouseDegree.VerticalTextAlignment = TextAlignment.Center;
            headerStack.Children.Add(lblHouseDegree);

            chkboxDeg = new CheckBox { HorizontalOptions = LayoutOptions.EndAndExpand };
            chkboxDeg.CheckedChanged += chkboxDeg_CheckedChanged;
            chkboxDeg.VerticalOptions = LayoutOptions.Center;
            headerStack.Children.Add(chkboxDeg);

            lblD = new Label
            {
                Text = "D",
                Margin = new Thickness(-7, 0, 0, 0),
                Style = lblstyle,
                VerticalTextAlignment = TextAlignment.Center
            };
            var tapDegree = new TapGestureRecognizer();
            tapDegree.Tapped += cbDegree_Tapped;
            lblD.GestureRecognizers.Add(tapDegree);
            headerStack.Children.Add(lblD);

            chkboxMin = new CheckBox { HorizontalOptions = LayoutOptions.End };
            chkboxMin.CheckedChanged += chkboxMin_CheckedChanged;
            chkboxMin.IsVisible = false;
            chkboxMin.VerticalOptions = LayoutOptions.Center;
            headerStack.Children.Add(chkboxMin);

            lblM = new Label
            {
                Text = "M",
                Margin = new Thickness(-7, 0, 0, 0),
                Style = lblstyle,
                VerticalTextAlignment = TextAlignment.Center,
                IsVisible = false
            };
            var tapMinutes = new TapGestureRecognizer();
            tapMinutes.Tapped += cbMinutes_Tapped;
            lblM.GestureRecognizers.Add(tapMinutes);
            headerStack.Children.Add(lblM);

            mainStack.Children.Add(headerStack);

            maingrid = new Grid
            {
                HeightRequest = 370,
                WidthRequest = 370,
                Margin = new Thickness(-5, -5, -5, 0)
            };

            var topStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start
            };
            topStack.SetBinding(IsVisibleProperty, "showPanel");
            lblh2 = CreateTopBottomNumber("2");
            topStack.Children.Add(lblh2);
            lblh1 = CreateTopBottomNumber("1");
            topStack.Children.Add(lblh1);
            lblh12 = CreateTopBottomNumber("12");
            topStack.Children.Add(lblh12);
            maingrid.Children.Add(topStack);

            var leftStack = new StackLayout { HorizontalOptions = LayoutOptions.Start };
            leftStack.SetBinding(IsVisibleProperty, "showPanel");
            lblh3 = CreateSideNumber("3", LayoutOptions.Start);
            leftStack.Children.Add(lblh3);
            lblh4 = CreateSideNumber("4", LayoutOptions.Start);
            leftStack.Children.Add(lblh4);
            lblh5 = CreateSideNumber("5", LayoutOptions.Start);
            leftStack.Children.Add(lblh5);
            maingrid.Children.Add(leftStack);

            var rightStack = new StackLayout { HorizontalOptions = LayoutOptions.End };
            rightStack.SetBinding(IsVisibleProperty, "showPanel");
            lblh11 = CreateSideNumber("11", LayoutOptions.End);
            rightStack.Children.Add(lblh11);
            lblh10 = CreateSideNumber("10", LayoutOptions.End);
            rightStack.Children.Add(lblh10);
            lblh9 = CreateSideNumber("9", LayoutOptions.End);
            rightStack.Children.Add(lblh9);
            maingrid.Children.Add(rightStack);

            var bottomStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End
            };
            bottomStack.SetBinding(IsVisibleProperty, "showPanel");
            lblh6 = CreateTopBottomNumber("6");
            bottomStack.Children.Add(lblh6);
            lblh7 = CreateTopBottomNumber("7");
            bottomStack.Children.Add(lblh7);
            lblh8 = CreateTopBottomNumber("8");
            bottomStack.Children.Add(lblh8);
            maingrid.Children.Add(bottomStack);

            absolute = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 330,
                WidthRequest = 330
            };
            var tapAbsolute = new TapGestureRecognizer();
            tapAbsolute.Tapped += absoluteLayout_Tapped;
            absolute.GestureRecognizers.Add(tapAbsolute);

            imgchartT = new FFImageLoading.Forms.CachedImage
            {
                Margin = new Thickness(2, 0, 2, 0),
                BackgroundColor = Color.White,
                Source = "Design02S",
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 330,
                WidthRequest = 330
            };
            absolute.Children.Add(imgchartT);

            lblhouse1 = CreateHouseLabel(lblstyle);
            lblhouse2 = CreateHouseLabel(lblstyle);
            lblhouse3 = CreateHouseLabel(lblstyle);
            lblhouse4 = CreateHouseLabel(lblstyle);
            lblhouse5 = CreateHouseLabel(lblstyle);
            lblhouse6 = CreateHouseLabel(lblstyle);
            lblhouse7 = CreateHouseLabel(lblstyle);
            lblhouse8 = CreateHouseLabel(lblstyle);
            lblhouse9 = CreateHouseLabel(lblstyle);
            lblhouse10 = CreateHouseLabel(lblstyle);
            lblhouse11 = CreateHouseLabel(lblstyle);
            lblhouse12 = CreateHouseLabel(lblstyle);

            maingrid.Children.Add(absolute);
            mainStack.Children.Add(maingrid);

            stkDetailed = new StackLayout
            {
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, -15, 0, 0)
            };
            mainStack.Children.Add(stkDetailed);

            Content = mainStack;
        }

        /// <summary>
        /// Sign-number label for the top and bottom strips, spread evenly across the row.
        /// </summary>
        private static Label CreateTopBottomNumber(string text)
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                Text = text,
                VerticalTextAlignment = TextAlignment.Center
            };
        }

        /// <summary>
        /// Sign-number label for the side strips, turned -90 degrees. It does not wrap, so the
        /// number stays on one line.
        /// </summary>
        private static Label CreateSideNumber(string text, LayoutOptions horizontalOptions)
        {
            return new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = horizontalOptions,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                Text = text,
                VerticalTextAlignment = TextAlignment.End,
                Rotation = -90,
                LineBreakMode = LineBreakMode.NoWrap
            };
        }

        /// <summary>
        /// Creates a house label, wires its tap to turn the chart and adds it to absolute after the
        /// image. drawChart later sets its bounds and font size.
        /// </summary>
        private Label CreateHouseLabel(Style style)
        {
            var label = new Label
            {
                FontSize = 16,
                Style = style
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += lblRashi_TappedGesture;
            label.GestureRecognizers.Add(tap);
            absolute.Children.Add(label);
            return label;
        }
    }
}
