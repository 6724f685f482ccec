/*
 * Builds a Lal Kitab planet table inside the XAML grid, with one row per planet below the header
 * row. The constructor first localizes the header labels. It then decodes optional JSON flags from
 * dict and looks up each planet's house in chart. Finally it calls setLabel to place each column's
 * text into grid cells: house, lord signs, "Yes" marks, dignity and luck. setLabel only appends
 * labels, so what each cell shows depends entirely on the conditions checked in the constructor
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.Gen_Classes;
using torsaTro.AstroClasses;
using Newtonsoft.Json;
using torsaTro.Models;
using System.Data;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews.Lalkitab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class planetposLalkitab : ContentView
    {
        /// <summary>
        /// Planet names indexed by planet number; the loop reads indices 0 to 9, so this array must
        /// hold at least ten entries.
        /// </summary>
        string[] arrplnames;
        torsatro bd;
        clsLanguage lang;
        public planetposLalkitab(Dictionary<string, string> dict, List<Dictionary<string, string>> chart, string heading)
        {
            lang = new clsLanguage();
            // InitializeComponent must run first so that grid and the named labels exist before
            // LoadLanguage and the text assignments below use them.
            InitializeComponent();

            lang.LoadLanguage(grid);

            lblheading.Text = heading;

            lblh1.Text = clsLanguage.getLanguageString("Pl");
            lblh2.Text = clsLanguage.getLanguageString("House");
            lblh3.Text = clsLanguage.getLanguageString("Lord");
            lblh4.Text = clsLanguage.getLanguageString("Pakka");
            lblh5.Text = clsLanguage.getLanguageString("Comp");
            lblh6.Text = clsLanguage.getLanguageString("Virtue");
            lblh7.Text = clsLanguage.getLanguageString("Asleep");
            lblh8.Text = clsLanguage.getLanguageString("Deb");
            lblh9.Text = clsLanguage.getLanguageString("Lucky");


            arrplnames = clsAstroCalc.getPlanetNames();

            bool isGrahAsleep = false;
            bool isAdharshilaLagna = false;
            bool isBuriNazar = false;

            string[,] arrirahaGhar = null;
            string[,] arrAndheGhar = null;
            string[,] arrRatandhGhar = null;
            string[,] arrDharmigGhar = null;
            string[,] arrMuqableckGhar = null;
            int[] arrSoya = null;
            // Each optional key holds JSON. For the string[,] values, cell [0,0] carries a "true"
            // flag and later cells of row 0 hold planet numbers as strings.
            if (dict.Keys.Contains("andheGrah"))
            {
                arrAndheGhar = JsonConvert.DeserializeObject<string[,]>(dict["andheGrah"]);
                if (arrAndheGhar != null)
                {
                    if (arrAndheGhar[0,0] == "true")
                        isGrahAsleep = true;
                }
            }
            if (dict.Keys.Contains("ratandhgrah"))
            {
                arrRatandhGhar = JsonConvert.DeserializeObject<string[,]>(dict["ratandhgrah"]);
                if (arrRatandhGhar != null)
                {
                    if (arrRatandhGhar[0, 0] == "true")
                        isGrahAsleep = true;
                }
            }
            if (dict.Keys.Contains("dharmigrah"))
            {
                arrDharmigGhar = JsonConvert.DeserializeObject<string[,]>(dict["dharmigrah"]);
                if (arrDharmigGhar[0, 0] == "true")
                    isAdharshilaLagna = true;
            }
            if (dict.Keys.Contains("muqablekgrah"))
            {
                arrMuqableckGhar = JsonConvert.DeserializeObject<string[,]>(dict["muqablekgrah"]);
                if( arrMuqableckGhar != null)
                if (arrMuqableckGhar[0, 0] == "true")
                    isBuriNazar = true;
            }
            if (dict.Keys.Contains("takravkegrah"))
            {
                var dict2 = JsonConvert.DeserializeObject<Dictionary<int, string>>(dict["takravkegrah"]);

                var count2 = dict2.Count;
            }
            bool isRepeated = false;
            // Any non-null array turns on the column 6 check. An empty array then simply matches
            // no planet.
            if (dict.Keys.Contains("soyahuagrah"))
            {
                arrSoya = JsonConvert.DeserializeObject<int[]>(dict["soyahuagrah"]);
                if( arrSoya != null )
                    isRepeated = true;
            }

            // Row 0 holds the headers, so planet i is written to grid row i+1. Planet 0 gets only
            // its name and house, because the other columns are filled only when the index is
            // above 0.
            for (int planetNamesIndex = 0; planetNamesIndex < 10; planetNamesIndex++)
            {
                var lblt = (Label)this.FindByName("lbl" + planetNamesIndex);
                lblt.Text = arrplnames[planetNamesIndex];
                lblt.TextColor = lblt.TextColor = clsGen.getPlanetColor(planetNamesIndex.ToString());

                // Planets are matched by their number as a string, so chart must contain an entry
                // for every index from 0 to 9. House is 1-based, which is why every table lookup
                // below uses house-1.
                int house = Convert.ToInt16(chart.Where(x => ((string)x["Planets"]) == planetNamesIndex.ToString()).FirstOrDefault()["House"]);
                
                setLabel(clsLanguage.getLanguageString(clsAstroCalc.unitsMap[house-1]), planetNamesIndex + 1, 1);

                if (planetNamesIndex > 0)
                {
                    int[][] sthlg = clsLalkitab.arrrashiMalikGrah.SelectMany(row => row, (row, value) => new { row, value }).Where(a => a.value == planetNamesIndex).Select(a => a.row).ToArray();
                    setLabel(string.Join(",", sthlg.Select(r => Array.IndexOf(clsLalkitab.arrrashiMalikGrah, r) + 1)), planetNamesIndex + 1, 2);

                    if (clsLalkitab.arrGrahPakkeGhar[house-1].Contains(planetNamesIndex))
                        setLabel(clsLanguage.getLanguageString("Yes"), planetNamesIndex + 1, 3);

                    if (isBuriNazar)
                    {
                        // Column 4 marks either of the two planets named in row 0 of the
                        // muqablekgrah array, and only when its flag was "true".
                        if (arrMuqableckGhar[0, 1] == planetNamesIndex.ToString() || arrMuqableckGhar[0, 2] == planetNamesIndex.ToString())
                            setLabel(clsLanguage.getLanguageString("Yes"), planetNamesIndex + 1, 4);
                    }
                    if (isAdharshilaLagna &&  arrDharmigGhar[0, 1] == planetNamesIndex.ToString())
                        setLabel(clsLanguage.getLanguageString("Yes"), planetNamesIndex + 1, 5);

                    if (isRepeated && arrSoya.Contains(planetNamesIndex))
                        setLabel(clsLanguage.getLanguageString("Yes"), planetNamesIndex + 1, 6);

                    // Debilitation and exaltation share column 7. Both checks run independently,
                    // and each match adds its own label to that cell.
                    if (clsLalkitab.arrrashineechGrah[house-1].Contains(planetNamesIndex))
                        setLabel(clsLanguage.getLanguageString("Deb"), planetNamesIndex + 1, 7);
                    if (clsLalkitab.arrrashiucchGrah[house - 1].Contains(planetNamesIndex))
                        setLabel(clsLanguage.getLanguageString("Exal"), planetNamesIndex + 1, 7);

                    // arrKismat holds one planet per house, and every other planet is shown
                    // Unlucky. For example, planet 4 in house 2 is Lucky only if arrKismat[1]
                    // equals 4.
                    if (clsLalkitab.arrKismat[house - 1] == planetNamesIndex)
                        setLabel(clsLanguage.getLanguageString("Lucky"), planetNamesIndex + 1, 8);
                    else
                        setLabel(clsLanguage.getLanguageString("Unlucky"), planetNamesIndex + 1, 8);

                }
            }
        }



        /// <summary>
        /// Appends a new centered label at (row, col) without removing what is already there, so
        /// each call adds one more child to grid.
        /// </summary>
        private void setLabel(string str, int row, int col)
        {
            Label lbl6 = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = str
            };
            Grid.SetRow(lbl6, row);
            Grid.SetColumn(lbl6, col);
            this.grid.Children.Add(lbl6);
        }
    }
}
