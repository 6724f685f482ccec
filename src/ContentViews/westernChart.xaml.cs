/*
 * Draws a twelve-house zodiac wheel into the XAML grid and places each sign name and each planet
 * name from the chart list inside its house. The constructor loads the name arrays, keeps the
 * chart list and calls drawWheel, which builds the circles, spokes and labels. Every label it
 * creates is tagged with a ClassId of "P_" or "R_" plus its index and kept in lstLabels. The
 * checkbox handler uses those tags to relabel the wheel in place, without drawing it again, after
 * the name setting changes.
 */
namespace torsaTro.ContentViews
{
    using torsaTro.AstroClasses;
    using torsaTro.Gen_Classes;
    using torsaTro.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Shapes;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class westernChart : ContentView
    {
        /// <summary>
        /// Each entry of lst needs a "Rashi" key holding a sign index from 0 to 11 as plain text,
        /// and a "Planets" key holding one planet index into the planet-name array.
        /// </summary>
        public westernChart(List<Dictionary<string, string>> lst)
        {
            InitializeComponent();
            cbuseGlipse.IsVisible = false;
            arrplanets = clsAstroCalc.getPlanetNames();
            arrrashi = clsAstroCalc.getRashiNames();
            lstChart = lst;
            drawWheel();
        }

        /// <summary>
        /// Raised from the checkbox handler after the name setting and the name arrays have
        /// changed, so a listener can refresh its own text.
        /// </summary>
        public event EventHandler changeGlimpse;

        /// <summary>
        /// Filled by drawWheel and read by the checkbox handler, so the handler needs drawWheel to
        /// have run first.
        /// </summary>
        private List<Label> lstLabels;
        private float height;
        private float width;
        private string[] arrplanets;
        private string[] arrrashi;
        private List<Dictionary<string, string>> lstChart;

        /// <summary>
        /// Changes the global showunicodetext setting, then reloads both name arrays so later
        /// lookups use the new text.
        /// </summary>
        void cbuseGlipse_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            clsAppSettings.showunicodetext = cbuseGlipse.IsChecked;

            arrplanets = clsAstroCalc.getPlanetNames();
            arrrashi = clsAstroCalc.getRashiNames();

            if (changeGlimpse != null)
            {
                changeGlimpse(sender, e);
            }
            Dispatcher.BeginInvokeOnMainThread(delegate
            {
                // The index is taken back out of the ClassId tag, so "P_4" gets arrplanets[4] and
                // "R_11" gets arrrashi[11].
                lstLabels.Where(x => x.ClassId.Contains("P")).ToList().ForEach(x =>
                {
                    x.Text = arrplanets[Convert.ToInt32(x.ClassId.Replace("P_", ""))];
                });
                lstLabels.Where(x => x.ClassId.Contains("R")).ToList().ForEach(x =>
                {
                    x.Text = arrrashi[Convert.ToInt32(x.ClassId.Replace("R_", ""))];
                });
            });
        }

        void use_Glipse(System.Object sender, System.EventArgs e)
        {
            cbuseGlipse.IsChecked = !cbuseGlipse.IsChecked;
        }

        public double heightCenter = 175;
        public double widthCenter = 175;
        public double margintop = 0;
        public double marginleft = 0;
        public double zoomfont = 0;
        int type;
        int setCircleMargin = 0;
        /// <summary>
        /// Added to the base radius of 150, so a value of 20 makes a radius of 170 and an inner
        /// circle of 150 for the planets' sizing.
        /// </summary>
        public int zoominout;

        /// <summary>
        /// The list is made new here, so labels from an earlier draw are dropped from it, though no
        /// grid children are removed.
        /// </summary>
        public void drawWheel()
        {
            lstLabels = new List<Label>();
            setCircleMargin = 150 + zoominout;
            double rangle = 30;
            setCircleMargin = 150 + zoominout;
            drawCircleWithline(setCircleMargin, setCircleMargin - 70, rangle, 180);
        }

        /// <summary>
        /// The degree argument is 180, so angle * PI / degree turns degrees into radians. With the
        /// default radius of 150, the outer circle is 260 across, the spokes run from radius 75 to
        /// 175, sign names sit at radius 150 and planets at radius 100.
        /// </summary>
        void drawCircleWithline(double radius, double startingpoint, double rangle, int degree)
        {
            var circle = new Ellipse
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = (radius - 20) * 2,
                WidthRequest = (radius - 20) * 2,
                StrokeThickness = 1,
                Stroke = Brush.Black,
            };
            grid.Children.Add(circle);

            var innercircle = new Ellipse
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 150,
                WidthRequest = 150,
                StrokeThickness = 1,
                Stroke = Brush.Red,
            };
            grid.Children.Add(innercircle);

            // startingpoint is used as the diameter here, which gives 80 with the default radius.
            var smalcircle = new Ellipse
            {
                HeightRequest = startingpoint,
                WidthRequest = startingpoint,
                StrokeThickness = 1,
                Stroke = Brush.Black,
            };
            grid.Children.Add(smalcircle);
            double angle = 0;

            // 360 / 30 makes 12 houses, one spoke and one sign each.
            int count = Convert.ToUInt16(360 / rangle);
            for (int i = 0; i < count; i++)
            {
                angle = i * rangle;
                double x1 = widthCenter - (radius + 25) * Math.Cos(angle * Math.PI / degree);
                double y1 = heightCenter - (radius + 25) * Math.Sin(angle * Math.PI / degree);
                double x2 = widthCenter - (75) * Math.Cos(angle * Math.PI / degree);
                double y2 = heightCenter - (75) * Math.Sin(angle * Math.PI / degree);
                // Houses are offset by 15 degrees, so each label lands midway between two spokes.
                // For example, i = 1 gives 45 degrees.
                double point = (15 + (i * rangle)) * Math.PI / 180.0;

                double remx = widthCenter - (radius) * Math.Cos(point);
                double remy = heightCenter - (radius) * Math.Sin(point);

                // With x = centre - r·cos and y = centre - r·sin, i = 0 is just above the left
                // horizontal and higher i moves clockwise on screen. So sign 11 comes first and
                // the sign index falls as i rises.
                int reverserashi = 11 - i;
                DrawText(reverserashi, new Point(remx, remy), (i * rangle) - 90, 12);

                var line = new Line
                {
                    X1 = x1,
                    Y1 = y1,
                    X2 = x2,
                    Y2 = y2,
                    Stroke = Brush.Black,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                grid.Children.Add(line);

                // Match by string, so a "Rashi" value such as "03" would fit no house.
                var lstpls = lstChart.Where(px => px["Rashi"] == reverserashi.ToString()).ToList();
                var lstplanets = new List<string>();

                lstpls.ForEach(xp =>
                {
                    lstplanets.Add(xp["Planets"]);
                });
                if (lstplanets.Count > 0 && lstplanets != null)
                {
                    double remxp = widthCenter - (radius - 50) * Math.Cos(point);
                    double remyp = heightCenter - (radius - 50) * Math.Sin(point);
                    DrawPlanetsText(lstplanets, new Point(remxp, remyp), (i * rangle) - 90, 12);
                }
            }
        }

        /// <summary>
        /// The block is moved up and left by half of 5 plus 5 per planet. Three planets give (5 +
        /// 15) / 2 = 10. The -10 top margin on each label draws the stacked names closer.
        /// </summary>
        void DrawPlanetsText(List<string> lst, Point p, double angle, double textSize, int rotate = 0)
        {
            int size = 5;
            StackLayout RemarksKunda = new StackLayout();
            foreach (var pl in lst)
            {
                var lbl = new Label
                {
                    Text = arrplanets[Convert.ToInt16(pl)],
                    FontSize = textSize + zoomfont,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start,
                    TextColor = clsGen.getPlanetColor(pl),
                    Margin = new Thickness(0, -10, 0, 0),
                    ClassId = "P_" + pl
                };
                lstLabels.Add(lbl);
                RemarksKunda.Children.Add(lbl);
                size += 5;
            }
            size = size / 2;
            RemarksKunda.Margin = new Thickness(p.X - size, p.Y - size, 0, 0);
            grid.Children.Add(RemarksKunda);
        }

        void DrawText(int text, Point p, double angle, double textSize, int rotate = 0)
        {
            var lbl = new Label
            {
                Text = arrrashi[text],
                FontSize = textSize + zoomfont,
                Padding = new Thickness(0, 0, 0, 0),
                ClassId = "R_" + text
            };
            lstLabels.Add(lbl);
            int size = 10;
            // Labels are placed by their top-left margin in the grid, so the fixed offset of 10
            // only roughly centres the text on the point.
            lbl.Margin = new Thickness(p.X - size, p.Y - size, 0, 0);
            grid.Children.Add(lbl);
        }

    }
}
