/*
 * Builds a table of house-to-planet aspects in a Grid: row 0 holds house labels, column 0 holds
 * planet names, and each inner cell shows one aspect string tinted by its aspect code. The
 * constructor loads the names, init lays out the header row and column once, and setData fills the
 * body from GetHouseAspect using the static pp and ppF2 values. setData removes only inner cells,
 * so calling it again refreshes the body and keeps the headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewAspectsHouse : ContentView
    {
        /// <summary>
        /// Aspect strings indexed [house, planet], 12 by 13, as read in setData.
        /// </summary>
        string[,] aspectres;
        string[] plnames;
        string[] arrhouseno;
        public viewAspectsHouse()
        {
            InitializeComponent();
            lblName.Text = Gen_Classes.clsLanguage.getLanguageString("Aspects");
            lblName.TextColor = Gen_Classes.clsGen.headingColor;
            // plnames needs at least 13 entries and arrhouseno at least 12, because init indexes
            // them up to those counts; both must be set before init runs.
            plnames = AstroClasses.clsAstroCalc.getPlanetNamesFull();
            arrhouseno = AstroClasses.clsAstroCalc.arrHouse;
            init();
            setData();
        }
        void init()
        {
            grid.Children.Clear();
            // This first row and column hold the blank corner label at (0,0).
            grid.RowDefinitions.Add(new RowDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            var label = new Label() { BackgroundColor = Color.White };
            Grid.SetColumn(label, 0);
            Grid.SetRow(label, 0);
            grid.Children.Add(label);
            // Each pass adds one planet row, and passes 1 to 12 also add one house column, giving
            // 14 rows and 13 columns in total.
            for (int i = 1; i <= 13; i++)
            {
                string x = plnames[(i - 1)];
                // The colour key is the zero-based planet index as text, "0" to "12".
                Color planetColor = Gen_Classes.clsGen.getPlanetColor(((i - 1).ToString()));
                Label label1;
                if (i < 13)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    var label2 = new Label { Text = arrhouseno[i - 1], FontSize = 13, WidthRequest = 50, BackgroundColor = Color.White, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    Grid.SetRow(label2, 0);
                    Grid.SetColumn(label2, i);
                    grid.Children.Add(label2);
                }
                grid.RowDefinitions.Add(new RowDefinition());
                label1 = new Label { Text = x, TextColor = planetColor, WidthRequest = 50, FontSize = 13, BackgroundColor = Color.White, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                Grid.SetColumn(label1, 0);
                Grid.SetRow(label1, i);
                grid.Children.Add(label1);
            }
        }
        public void setData()
        {
            // ToList takes a snapshot, so removing children does not change the collection being
            // enumerated; labels in row 0 or column 0 stay.
            grid.Children.OfType<Label>().ToList().ForEach(x =>
            {
                if ((Grid.GetRow(x) > 0) && (Grid.GetColumn(x) > 0))
                {
                    grid.Children.Remove(x);
                }
            });
            var clsaspect = new AstroClasses.clsAstroCalc();
            aspectres = clsaspect.GetHouseAspect(AstroClasses.clsAstroCalc.pp, AstroClasses.clsAstroCalc.ppF2);
            for (int p1 = 1; p1 <= 12; p1++)
            {
                for (int p2 = 1; p2 <= 13; p2++)
                {
                    string cs = aspectres[p1 - 1, p2 - 1];
                    // The second line of a cell holds its aspect code: "A\n3" splits into two
                    // parts and gets the colour for 3. A cell with one line or an empty first line
                    // stays white, and a second line that is not an integer makes Convert.ToInt32
                    // throw.
                    var sas = cs.Split('\n');
                    Color bgcol = Color.White;
                    if (!string.IsNullOrEmpty(sas[0]) && sas.Count() > 1)
                    {
                        bgcol = AstroClasses.clsAstroCalc.getaspectColor(Convert.ToInt32(sas[1]));
                    }
                    var label1 = new Label { FontSize = 13, Text = cs, WidthRequest = 50, BackgroundColor = bgcol, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                    // House p1 becomes the column and planet p2 the row, so the array is shown
                    // transposed.
                    Grid.SetRow(label1, p2);
                    Grid.SetColumn(label1, p1);
                    grid.Children.Add(label1);
                }
            }
        }
        /// <summary>
        /// Uses the same inner-cell test as setData and removes the label only if it lies outside
        /// the header row and column.
        /// </summary>
        void cpi(Label x)
        {
            if ((Grid.GetRow(x) > 0) && (Grid.GetColumn(x) > 0))
            {
                grid.Children.Remove(x);
            }
        }
    }
}
