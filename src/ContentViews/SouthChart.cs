using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using Xamarin.Forms;

namespace torsaTro.ContentViews
{
    /// <summary>
    /// South Indian chart: the twelve signs stand in fixed cells round a 4x4 square (Pisces in
    /// the top-left corner, Aries next to it, clockwise), each cell listing the planets in that
    /// sign. The sign of the first house (the Ascendant's, or the Moon's or Sun's for a moon or
    /// sun chart) is shaded; showHouseNo adds the house number counted from it to every cell.
    /// </summary>
    public class SouthChart : ContentView
    {
        /// <summary>
        /// Sign (0 = Aries) of each cell, by row and column; -1 is the middle.
        /// </summary>
        static readonly int[,] signOfCell = { { 11, 0, 1, 2 }, { 10, -1, -1, 3 }, { 9, -1, -1, 4 }, { 8, 7, 6, 5 } };

        public SouthChart(List<Dictionary<string, string>> lst, string heading, Tooltype type, bool showHouseNo = false)
        {
            HeightRequest = 300;
            WidthRequest = 300;
            BackgroundColor = Color.White;

            var plnames = clsAstroCalc.getPlanetNames(true);
            int firstRashi = getFirstRashi(lst, type);

            var grid = new Grid
            {
                BackgroundColor = Color.Black,
                RowSpacing = 1,
                ColumnSpacing = 1,
                Padding = new Thickness(1),
                Margin = new Thickness(10, 5)
            };
            for (int i = 0; i < 4; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }

            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    int sign = signOfCell[row, col];
                    if (sign < 0)
                        continue;
                    var cell = new Grid { BackgroundColor = sign == firstRashi ? Color.FromHex("#fff3c4") : Color.White };
                    cell.Children.Add(new Label
                    {
                        FormattedText = getPlanetsText(lst, sign, plnames),
                        FontSize = 12,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center
                    });
                    if (showHouseNo && firstRashi >= 0)
                    {
                        cell.Children.Add(new Label
                        {
                            Text = ((sign - firstRashi + 12) % 12 + 1).ToString(),
                            FontSize = 10,
                            TextColor = Color.Gray,
                            Margin = new Thickness(3, 1),
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Start
                        });
                    }
                    grid.Children.Add(cell, col, row);
                }
            }

            grid.Children.Add(new Label
            {
                Text = heading,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5)
            }, 1, 3, 1, 3);

            Content = grid;
        }

        /// <summary>
        /// Sign (0-11) of the first house: the Ascendant's row ("Planets" 0), the Moon's (2) for a
        /// moon chart, the Sun's (1) for a sun chart; -1 when the row is missing.
        /// </summary>
        internal static int getFirstRashi(List<Dictionary<string, string>> lst, Tooltype type)
        {
            string pl = type == Tooltype.moonchart ? "2" : type == Tooltype.sunchart ? "1" : "0";
            var row = lst.FirstOrDefault(x => x["Planets"] == pl);
            return row == null ? -1 : Convert.ToInt32(row["Rashi"]);
        }

        /// <summary>
        /// Short names of the planets in the sign, one a line, each in its planet's colour.
        /// </summary>
        internal static FormattedString getPlanetsText(List<Dictionary<string, string>> lst, int sign, string[] plnames)
        {
            var text = new FormattedString();
            foreach (var row in lst.Where(x => Convert.ToInt32(x["Rashi"]) == sign))
            {
                if (text.Spans.Count > 0)
                    text.Spans.Add(new Span { Text = "\n" });
                text.Spans.Add(new Span { Text = plnames[Convert.ToInt32(row["Planets"])], TextColor = clsGen.getPlanetColor(row["Planets"]) });
            }
            return text;
        }
    }
}
