/*
 * Builds a Lal Kitab table of the twelve houses inside the XAML grid gridhousepos, with one row
 * per house starting at row 1. The constructor translates the header labels and then calls
 * loadBhav. For each house, loadBhav gathers the planets that occupy it from lagnachart and reads
 * the owner, pakka ghar, exalted, debilitated and kismat planets from static lookup arrays. Each
 * value goes to setLabel, which adds a new centred Label at that house's row and column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static torsaTro.AstroClasses.clsAstroCalc;
using static torsaTro.AstroClasses.clsLalkitab;
using static torsaTro.Gen_Classes.clsGen;

namespace torsaTro.ContentViews.LalKitab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pphouseLalkitab : ContentView
    {
        #region variables
        /// <summary>
        /// Planet names indexed by planet code; filled in loadBhav and read by both setLabel
        /// overloads, so loadBhav must set it before any label is built.
        /// </summary>
        private string[] plnames;
        #endregion
        #region constructor
        public pphouseLalkitab()
        {
            InitializeComponent();

            lblh0.Text = Gen_Classes.clsLanguage.getLanguageString("Bhav");
            lblh2.Text = Gen_Classes.clsLanguage.getLanguageString("Owner");
            lblh3.Text = Gen_Classes.clsLanguage.getLanguageString("Pakka Ghar");
            lblh5.Text = Gen_Classes.clsLanguage.getLanguageString("Exal");
            lblh6.Text = Gen_Classes.clsLanguage.getLanguageString("Deb");
            lblh7.Text = Gen_Classes.clsLanguage.getLanguageString("Fortunate");
            lblh1.Text = Gen_Classes.clsLanguage.getLanguageString("Planets");

            loadBhav();
        }
        #endregion
        #region methods
        private void loadBhav()
        {
            plnames = getPlanetNames();
            var rashinames = getRashiNames();
            var bhav = lagnachart;
            for (int i = 0; i < 12; i++)
            {
                List<int> lstpl = new List<int> { };
                // Rows of lagnachart match a house by comparing the text "1" to "12" with i + 1,
                // so several rows can add planets to one house.
                bhav.Where(x => x["House"] == (i + 1).ToString()).ToList().ForEach(x =>
                {
                    // Only planet codes 1 to 9 are shown; any other code in the chart is skipped.
                    if (Convert.ToInt32(x["Planets"]) <= 9 && Convert.ToInt32(x["Planets"]) > 0)
                        lstpl.Add(Convert.ToInt32(x["Planets"]));
                });
                setLabel(lstpl.ToArray(), i + 1, 1);

                int[] temppl = arrrashiMalikGrah[i];
                setLabel(temppl, i + 1, 2);

                int[] temppk = arrGrahPakkeGhar[i];
                setLabel(temppk, i + 1, 3);

                int[] tempex = arrrashiucchGrah[i];
                setLabel(tempex, i + 1, 4);

                int[] tempdb = arrrashineechGrah[i];
                setLabel(tempdb, i + 1, 5);

                // arrKismat gives one planet code per house; its translated name goes in column 6.
                int tempk = arrKismat[i];
                setLabel(plnames[tempk], i + 1, 6, gridhousepos);
            }
        }
        /// <summary>
        /// Joins the planet names into one label, each in its own colour with commas between them.
        /// For codes {3, 7} it shows plnames[3], then a comma, then plnames[7]. An empty array
        /// gives an empty label that still takes up its cell.
        /// </summary>
        private void setLabel(int[] plindex, int row, int col)
        {
            Label lbl = new Label();
            lbl.HorizontalTextAlignment = TextAlignment.Center;

            lbl.FormattedText = new FormattedString();
            for (int i = 0; i < plindex.Count(); i++)
            {
                Span span = new Span
                {
                    Text = plnames[plindex[i]]
                };
                span.ForegroundColor = Gen_Classes.clsGen.getPlanetColor(plindex[i].ToString());
                lbl.FormattedText.Spans.Add(span);
                // The test leaves out a comma after the last name.
                if (i < plindex.Count() - 1)
                {
                    lbl.FormattedText.Spans.Add(new Span
                    {
                        Text = ","
                    });
                }
            }
            Grid.SetRow(lbl, row);
            Grid.SetColumn(lbl, col);

            gridhousepos.Children.Add(lbl);
        }
        /// <summary>
        /// Puts a single string in a cell of the given grid, translated by default.
        /// </summary>
        private void setLabel(string str, int row, int col, Grid grid, bool addcolor = false)
        {
            Label lbl = new Label();
            lbl.HorizontalTextAlignment = TextAlignment.Center;
            lbl.Text = Gen_Classes.clsLanguage.getLanguageString(str);
            // When addcolor is true, the translated text is replaced by the raw string, and the
            // same string picks the planet colour.
            if (addcolor)
            {
                lbl.Text = str;
                lbl.TextColor = Gen_Classes.clsGen.getPlanetColor(str);
            }
            Grid.SetRow(lbl, row);
            Grid.SetColumn(lbl, col);

            grid.Children.Add(lbl);
        }
        #endregion
    }
}
