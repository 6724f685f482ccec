using System.Collections.Generic;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace torsaTro.ContentViews
{
    /// <summary>
    /// East Indian (Bangla) chart: a 3x3 square whose corner cells are halved by a diagonal.
    /// The signs are fixed, Aries in the top middle and the others anticlockwise (Taurus and
    /// Gemini in the top-left corner, Cancer on the left, ...), each listing its planets. The
    /// heading stands in the middle; the sign of the first house is shaded.
    /// </summary>
    public class BanglaChart : ContentView
    {
        /// <summary>
        /// Centre of each sign's cell or half-cell, as a part of the side, Aries first.
        /// </summary>
        static readonly double[,] centres = { { 0.5, 1 / 6.0 }, { 2 / 9.0, 1 / 9.0 }, { 1 / 9.0, 2 / 9.0 }, { 1 / 6.0, 0.5 },
                                              { 1 / 9.0, 7 / 9.0 }, { 2 / 9.0, 8 / 9.0 }, { 0.5, 5 / 6.0 }, { 7 / 9.0, 8 / 9.0 },
                                              { 8 / 9.0, 7 / 9.0 }, { 5 / 6.0, 0.5 }, { 8 / 9.0, 2 / 9.0 }, { 7 / 9.0, 1 / 9.0 } };

        public BanglaChart(List<Dictionary<string, string>> lst, string heading, Tooltype type)
        {
            HeightRequest = 300;
            WidthRequest = 300;
            BackgroundColor = Color.White;
            double s = 280;

            var plnames = clsAstroCalc.getPlanetNames(true);
            int firstRashi = SouthChart.getFirstRashi(lst, type);

            var absolute = new AbsoluteLayout
            {
                HeightRequest = s,
                WidthRequest = s,
                Margin = new Thickness(10),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            double t = s / 3;
            var lines = new double[][] {
                new double[] { 0, 0, s, 0 }, new double[] { s, 0, s, s }, new double[] { s, s, 0, s }, new double[] { 0, s, 0, 0 },
                new double[] { t, 0, t, s }, new double[] { 2 * t, 0, 2 * t, s }, new double[] { 0, t, s, t }, new double[] { 0, 2 * t, s, 2 * t },
                new double[] { 0, 0, t, t }, new double[] { s, 0, 2 * t, t }, new double[] { 0, s, t, 2 * t }, new double[] { s, s, 2 * t, 2 * t } };
            foreach (var p in lines)
            {
                absolute.Children.Add(new Line { X1 = p[0], Y1 = p[1], X2 = p[2], Y2 = p[3], Stroke = Brush.Black, StrokeThickness = 1 });
            }

            for (int sign = 0; sign < 12; sign++)
            {
                bool middle = sign % 3 == 0;
                double w = middle ? t * 0.9 : s * 0.16;
                double h = middle ? t * 0.9 : s * 0.12;
                var lbl = new Label
                {
                    FormattedText = SouthChart.getPlanetsText(lst, sign, plnames),
                    FontSize = 11,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    BackgroundColor = sign == firstRashi ? Color.FromHex("#fff3c4") : Color.Transparent
                };
                absolute.Children.Add(lbl, new Xamarin.Forms.Rectangle(centres[sign, 0] * s - w / 2, centres[sign, 1] * s - h / 2, w, h));
            }

            absolute.Children.Add(new Label
            {
                Text = heading,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            }, new Xamarin.Forms.Rectangle(t, t, t, t));

            Content = absolute;
        }
    }
}
