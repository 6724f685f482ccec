/*
 * Draws a kota chakra as a nine-by-nine square grid built entirely in code, then fills its 28
 * cells with mansion names and the planets standing in them. InitializeComponent builds the tree:
 * three nested square frames, eight dividing bars, four corner labels, four diagonals and the 28
 * cell stacks kept in the stkNak fields. The array constructor runs it first through this(), then
 * writes each cell's label and planet list. ContentView_LayoutChanged keeps the view square and
 * moves the diagonals on each layout change, because Line endpoints are fixed coordinates that do
 * not follow the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using Rectangle = Xamarin.Forms.Shapes.Rectangle;


namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class kotaChakra1 : ContentView
    {
        /// <summary>
        /// outerGrid has no row or column definitions, so the lines, corner labels and mainGrid
        /// share one cell and overlap, with mainGrid added last and drawn on top.
        /// </summary>
        private Grid outerGrid;
        private Line l1;
        private Line l2;
        private Line l3;
        private Line l4;
        private Grid mainGrid;
        /// <summary>
        /// Cells in mansion order: stkNak1 receives the starting mansion, and each later field
        /// receives the next one.
        /// </summary>
        private StackLayout stkNak1;
        private StackLayout stkNak2;
        private StackLayout stkNak3;
        private StackLayout stkNak4;
        private StackLayout stkNak5;
        private StackLayout stkNak6;
        private StackLayout stkNak7;
        private StackLayout stkNak8;
        private StackLayout stkNak9;
        private StackLayout stkNak10;
        private StackLayout stkNak11;
        private StackLayout stkNak12;
        private StackLayout stkNak13;
        private StackLayout stkNak14;
        private StackLayout stkNak15;
        private StackLayout stkNak16;
        private StackLayout stkNak17;
        private StackLayout stkNak18;
        private StackLayout stkNak19;
        private StackLayout stkNak20;
        private StackLayout stkNak21;
        private StackLayout stkNak22;
        private StackLayout stkNak23;
        private StackLayout stkNak24;
        private StackLayout stkNak25;
        private StackLayout stkNak26;
        private StackLayout stkNak27;
        private StackLayout stkNak28;

        public kotaChakra1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Design 1 of the kota chakra, filled as Design 2 (kotaChakra2): cell k holds mansion
        /// start + k - 1 (28 mansions, Abhijit included, wrapping after 28) and the planets in
        /// it; the start is the mansion of pp[1] and planet i - 1 stands at pp[i], i = 1..13.
        /// </summary>
        public kotaChakra1(double[] pp) : this()
        {
            var naknamesSBC = clsAstroCalc.getSBCNak();
            var plnames = clsAstroCalc.getPlanetNames();
            var plandnak = new Dictionary<string, string>();
            for (int i = 1; i <= 13; i++)
            {
                // Keys are planet indexes "0" to "12" and values are mansion numbers, both as
                // strings; pp[0] is never read, so pp needs at least 14 entries.
                plandnak.Add((i - 1).ToString(), clsAstroCalc.GetNakNumSBC(pp[i], true).ToString());
            }

            // The tree is built in code, so the cells are taken from their fields (FindByName
            // needs a XAML name scope).
            var cells = new StackLayout[] { stkNak1, stkNak2, stkNak3, stkNak4, stkNak5, stkNak6, stkNak7, stkNak8, stkNak9, stkNak10,
                stkNak11, stkNak12, stkNak13, stkNak14, stkNak15, stkNak16, stkNak17, stkNak18, stkNak19, stkNak20,
                stkNak21, stkNak22, stkNak23, stkNak24, stkNak25, stkNak26, stkNak27, stkNak28 };
            int nak = clsAstroCalc.GetNakNumSBC(pp[1], true);
            for (int i = 1; i <= 28; i++)
            {
                // Wraps once past 28, so a start of 26 fills cells 1 to 5 with 26, 27, 28, 1, 2.
                if (nak > 28) { nak = nak - 28; }
                var sk = cells[i - 1];
                sk.Children.Clear();
                // Names longer than four characters are cut to their first four.
                sk.Children.Add(new Label
                {
                    Text = nak.ToString() + ". " + (naknamesSBC[nak - 1].Length > 4 ? naknamesSBC[nak - 1].Substring(0, 4) : naknamesSBC[nak - 1]),
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FontSize = 10
                });
                // The cell's planets share one wrapping row below the name, and the -5 top margin
                // pulls that row up under the label.
                var fl = new FlexLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Wrap = FlexWrap.Wrap,
                    JustifyContent = FlexJustify.Center,
                    Margin = new Thickness(0, -5, 0, 0)
                };
                // Matches the string form of nak against each planet's mansion, so every planet in
                // this mansion lands in this cell; the key is parsed back into an index into
                // plnames.
                foreach (var item in plandnak.Where(x => x.Value == nak.ToString()))
                {
                    fl.Children.Add(new Label
                    {
                        Text = plnames[Convert.ToInt16(item.Key)],
                        FontSize = 10,
                        TextColor = clsGen.getPlanetColor(item.Key),
                        Margin = new Thickness(2, 0, 2, 0)
                    });
                }
                sk.Children.Add(fl);
                ++nak;
            }
        }

        /// <summary>
        /// Keeps the chakra square (its height follows the width) and runs the four diagonals
        /// from the corners of the outer square to the corners of the innermost one.
        /// </summary>
        void ContentView_LayoutChanged(object sender, EventArgs e)
        {
            double w = Width;
            if (w <= 0)
                return;
            // Setting HeightRequest starts another layout pass; the 1-unit tolerance stops it
            // repeating once height matches width.
            if (Math.Abs(HeightRequest - Width) > 1)
                HeightRequest = Width;

            // mainGrid sits 5 inside outerGrid; cells are a ninth of the rest.
            double c = (w - 10) / 9;
            // With w = 370, c = 40, giving a = 45, b = 125, d = 245 and f = 325, so l1 runs from
            // (45,45) to (125,125).
            double a = 5 + c, b = 5 + 3 * c, d = 5 + 6 * c, f = 5 + 8 * c;
            setLine(l1, a, a, b, b);
            setLine(l2, f, a, d, b);
            setLine(l3, a, f, b, d);
            setLine(l4, f, f, d, d);
        }

        static void setLine(Line line, double x1, double y1, double x2, double y2)
        {
            line.X1 = x1;
            line.Y1 = y1;
            line.X2 = x2;
            line.Y2 = y2;
        }

        /// <summary>
        /// The "stk" style must be in Resources before AddNakStack looks it up. Stacks are added
        /// after the white-filled inner frame, so cells inside that frame, such as stkNak25 at
        /// column 3, row 4, draw above the fill.
        /// </summary>
        private void InitializeComponent()
        {
            var stackStyle = new Style(typeof(StackLayout));
            stackStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(3, 2) });
            stackStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.CenterAndExpand });
            stackStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            Resources = new ResourceDictionary();
            Resources.Add("stk", stackStyle);

            Margin = new Thickness(10);
            VerticalOptions = LayoutOptions.FillAndExpand;
            LayoutChanged += ContentView_LayoutChanged;

            outerGrid = new Grid { VerticalOptions = LayoutOptions.Center };

            l1 = CreateLine();
            l2 = CreateLine();
            l3 = CreateLine();
            l4 = CreateLine();
            outerGrid.Children.Add(l1);
            outerGrid.Children.Add(l2);
            outerGrid.Children.Add(l3);
            outerGrid.Children.Add(l4);

            double microSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));

            outerGrid.Children.Add(new Label
            {
                Text = "N.E.",
                FontSize = microSize,
                Margin = new Thickness(0, -10, 0, 0)
            });
            outerGrid.Children.Add(new Label
            {
                Text = "S.E.",
                FontSize = microSize,
                Margin = new Thickness(0, -10, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Start
            });
            outerGrid.Children.Add(new Label
            {
                Text = "S.W.",
                FontSize = microSize,
                Margin = new Thickness(0, 0, 0, -10),
                VerticalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.End
            });
            outerGrid.Children.Add(new Label
            {
                Text = "N.W.",
                FontSize = microSize,
                Margin = new Thickness(0, 0, 0, -10),
                VerticalOptions = LayoutOptions.End,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalTextAlignment = TextAlignment.Start
            });

            mainGrid = new Grid
            {
                Margin = new Thickness(5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            for (int index = 0; index < 9; index++)
            {
                mainGrid.RowDefinitions.Add(new RowDefinition());
            }
            for (int index = 0; index < 9; index++)
            {
                mainGrid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            AddFrame(1, 7, null);
            AddFrame(2, 5, null);

            AddBar(4, 0, 1, 3, true);
            AddBar(5, 0, 1, 3, true);
            AddBar(4, 6, 1, 3, true);
            AddBar(5, 6, 1, 3, true);
            AddBar(0, 4, 3, 1, false);
            AddBar(0, 5, 3, 1, false);
            AddBar(6, 4, 3, 1, false);
            AddBar(6, 5, 3, 1, false);

            AddFrame(3, 3, new SolidColorBrush(Color.White));

            stkNak1 = AddNakStack(0, 0, LayoutOptions.End, LayoutOptions.End);
            stkNak1.Margin = new Thickness(0);
            stkNak2 = AddNakStack(1, 1, LayoutOptions.Center, LayoutOptions.Center);
            stkNak2.Margin = new Thickness(2);
            stkNak3 = AddNakStack(2, 2, LayoutOptions.Start, LayoutOptions.Start);
            Grid.SetColumnSpan(stkNak3, 2);
            stkNak4 = AddNakStack(4, 3, LayoutOptions.Center, LayoutOptions.Center);
            stkNak5 = AddNakStack(4, 2, LayoutOptions.Center, LayoutOptions.End);
            stkNak6 = AddNakStack(4, 1, LayoutOptions.Center, LayoutOptions.End);
            stkNak7 = AddNakStack(4, 0, LayoutOptions.Center, LayoutOptions.End);
            stkNak8 = AddNakStack(8, 0, LayoutOptions.Start, LayoutOptions.End);
            stkNak8.Margin = new Thickness(0);
            stkNak9 = AddNakStack(7, 1, LayoutOptions.Center, LayoutOptions.Center);
            stkNak10 = AddNakStack(6, 2, LayoutOptions.Center, LayoutOptions.Center);
            stkNak11 = AddNakStack(5, 4, LayoutOptions.Center, LayoutOptions.Center);
            stkNak12 = AddNakStack(6, 4, LayoutOptions.Center, LayoutOptions.Center);
            stkNak13 = AddNakStack(7, 4, LayoutOptions.Center, LayoutOptions.Center);
            stkNak14 = AddNakStack(8, 4, LayoutOptions.Center, LayoutOptions.Center);
            stkNak15 = AddNakStack(8, 8, LayoutOptions.Center, LayoutOptions.Center);
            stkNak15.Margin = new Thickness(0);
            stkNak16 = AddNakStack(7, 7, LayoutOptions.Center, LayoutOptions.Center);
            stkNak17 = AddNakStack(6, 6, LayoutOptions.Center, LayoutOptions.Center);
            stkNak18 = AddNakStack(4, 5, LayoutOptions.Center, LayoutOptions.Center);
            stkNak19 = AddNakStack(4, 6, LayoutOptions.Center, LayoutOptions.Center);
            stkNak20 = AddNakStack(4, 7, LayoutOptions.Center, LayoutOptions.Center);
            stkNak21 = AddNakStack(4, 8, LayoutOptions.Center, LayoutOptions.Center);
            stkNak22 = AddNakStack(0, 8, LayoutOptions.Start, LayoutOptions.Start);
            Grid.SetColumnSpan(stkNak22, 2);
            stkNak22.Margin = new Thickness(0);
            stkNak23 = AddNakStack(1, 7, LayoutOptions.Center, LayoutOptions.Center);
            stkNak24 = AddNakStack(2, 6, LayoutOptions.Start, LayoutOptions.Start);
            Grid.SetColumnSpan(stkNak24, 2);
            stkNak25 = AddNakStack(3, 4, LayoutOptions.Center, LayoutOptions.Center);
            stkNak26 = AddNakStack(2, 4, LayoutOptions.Center, LayoutOptions.Center);
            stkNak27 = AddNakStack(1, 4, LayoutOptions.Center, LayoutOptions.Center);
            stkNak28 = AddNakStack(0, 4, LayoutOptions.Center, LayoutOptions.Center);

            outerGrid.Children.Add(mainGrid);
            Content = outerGrid;
        }

        /// <summary>
        /// Endpoints stay at zero until setLine places them in ContentView_LayoutChanged.
        /// </summary>
        private static Line CreateLine()
        {
            return new Line
            {
                Stroke = new SolidColorBrush(Color.Black),
                StrokeThickness = 1
            };
        }

        /// <summary>
        /// Outlines a square over rows and columns start to start + span - 1: AddFrame(1, 7) covers
        /// 1 to 7, and AddFrame(3, 3) covers 3 to 5.
        /// </summary>
        private void AddFrame(int start, int span, Brush fill)
        {
            var frame = new Rectangle
            {
                Stroke = new SolidColorBrush(Color.Black),
                StrokeThickness = 2
            };
            if (fill != null)
            {
                frame.Fill = fill;
            }
            Grid.SetRow(frame, start);
            Grid.SetColumn(frame, start);
            Grid.SetRowSpan(frame, span);
            Grid.SetColumnSpan(frame, span);
            mainGrid.Children.Add(frame);
        }

        /// <summary>
        /// A 2-unit black strip pinned to the left edge (vertical) or top edge (horizontal) of its
        /// cells; the eight calls draw both edges of column 4 in rows 0 to 2 and 6 to 8, and of row
        /// 4 in columns 0 to 2 and 6 to 8.
        /// </summary>
        private void AddBar(int column, int row, int columnSpan, int rowSpan, bool vertical)
        {
            var bar = new Rectangle { Fill = new SolidColorBrush(Color.Black) };
            if (vertical)
            {
                bar.WidthRequest = 2;
                bar.HorizontalOptions = LayoutOptions.Start;
            }
            else
            {
                bar.HeightRequest = 2;
                bar.VerticalOptions = LayoutOptions.Start;
            }
            Grid.SetColumn(bar, column);
            Grid.SetRow(bar, row);
            Grid.SetColumnSpan(bar, columnSpan);
            Grid.SetRowSpan(bar, rowSpan);
            mainGrid.Children.Add(bar);
        }

        /// <summary>
        /// Takes column before row. The alignments passed in override the style's, while the
        /// style's margin stays unless the caller replaces it afterward.
        /// </summary>
        private StackLayout AddNakStack(int column, int row, LayoutOptions horizontal, LayoutOptions vertical)
        {
            var stack = new StackLayout
            {
                Style = (Style)Resources["stk"],
                HorizontalOptions = horizontal,
                VerticalOptions = vertical
            };
            Grid.SetColumn(stack, column);
            Grid.SetRow(stack, row);
            mainGrid.Children.Add(stack);
            return stack;
        }
    }
}
