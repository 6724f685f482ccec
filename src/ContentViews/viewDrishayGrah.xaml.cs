/*
 * Builds a 13-row planet table from a list of per-planet dictionaries. Each row shows the planet's
 * name, sign, degree, nakshatra and pad, plus horizontal strips of the planets in yuti with it and
 * in drishti on it. The constructor fills the name arrays and header texts before calling load.
 * load then places new labels in the grid through setLabel and setYutiandDrishti, which also widen
 * col4 or col5 so each strip fits.
 */
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;

namespace torsaTro.ContentViews
{
    public partial class viewDrishayGrah : ContentView
    {
        /// <summary>
        /// Name tables indexed by planet, sign or nakshatra number; they must be filled before load
        /// runs.
        /// </summary>
        string[] plnames, naknames, rashinames;


        public viewDrishayGrah(List<Dictionary<string, string>> lst)
        {
            InitializeComponent();

            naknames = clsAstroCalc.getNakNames();
            plnames = clsAstroCalc.getPlanetNames();
            rashinames = clsAstroCalc.getRashiNames();


            lblh1.Text = clsLanguage.getLanguageString("Sign");
            lblh2.Text = clsLanguage.getLanguageString("D:M:S");
            lblh3.Text = clsLanguage.getLanguageString("Drishti of");
            lblh5.Text = clsLanguage.getLanguageString("Yuti");
            lblh6.Text = clsLanguage.getLanguageString("Nak");
            lblh7.Text = clsLanguage.getLanguageString("Pad");

            load(lst);
        }
        void load(List<Dictionary<string, string>> lst)
        {
            // Needs at least 13 entries in lst. The index i is used as the planet number for the
            // name, the colour, the label looked up as "lbl"+i, and the yuti and drishti lookups.
            for (int i = 0; i < 13; i++)
            {

                // Rashi and Nakshatra hold numeric strings that are converted with Convert.ToInt16
                // and used as array indexes; Degree and Pad are shown as given.
                var dct = lst[i];
                // Data rows start at grid row 1.
                int rownoforgrid = i + 1;

                //planet name - posi 1
                var lbl = this.FindByName<Label>("lbl" + i.ToString());
                lbl.Text = plnames[i];
                lbl.TextColor = clsGen.getPlanetColor(i.ToString());

                //sign
                setLabel(rashinames[Convert.ToInt16(dct["Rashi"])], rownoforgrid, 1, grid);
                //degree
                setLabel(dct["Degree"], i + 1, 2, grid);
                //nak
                setLabel(naknames[Convert.ToInt16(dct["Nakshatra"]) ], rownoforgrid, 5, grid);
                //pad
                setLabel(dct["Pad"], rownoforgrid, 6, grid);

                //yuti
                int[] iyuti = clsSignificators.getYuti(i, lst);

                //drishti
                int[] idrishti = clsSignificators.getDrishtionPl(i + "", lst, 0);


                //yuti
                setYutiandDrishti(iyuti, rownoforgrid, 4, true);


                //drishti
                setYutiandDrishti(idrishti, rownoforgrid, 3, false);

            }//for   
        }

        /// <summary>
        /// Text goes through the language lookup first. With addcolor, str must be a planet number;
        /// the text is then replaced by that planet's name and coloured.
        /// </summary>
        private void setLabel(string str,
                                int row,
                                int col, Grid grid, bool addcolor = false, bool blnleftalign=false)

        {
            var newlbl = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                Text = clsLanguage.getLanguageString(str)
            };

            if (blnleftalign)
            {
                newlbl.HorizontalTextAlignment = TextAlignment.Start;
            }

            if (addcolor)
            {
                string plname = plnames[Convert.ToInt16(str)];
                newlbl.Text = plname;

                newlbl.TextColor = clsGen.getPlanetColor(str);
            }

            Grid.SetRow(newlbl, row);
            Grid.SetColumn(newlbl, col);
            grid.Children.Add(newlbl);
        }

        void setYutiandDrishti(int[] planets, int row, int col, bool isyuti)
        {
            GridLength lenofcol; 

            if (!isyuti)
            {
                lenofcol = col4.Width;
                // For drishti, planet 0 (marked Asc) is left out of the strip; List.Remove drops
                // only its first occurrence.
                if (planets.Contains(0)) //Asc

                {
                    var lstpl = planets.ToList();
                    lstpl.Remove(0);
                    planets = lstpl.ToArray();
                }
            }
            else
            {
                lenofcol = col5.Width;
            }

          

            

            var stk = new StackLayout { Orientation = StackOrientation.Horizontal };

            // Estimated strip width, 30 units per planet label; for example, three planets give
            // 90.
            int szeofstk = 0;

            foreach (var ip in planets)
            {
                var lblpl = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    Text = plnames[ip],
                   
                };

                lblpl.TextColor = clsGen.getPlanetColor(ip);
            
                szeofstk += 30;
                stk.Children.Add(lblpl);
            }

     

            // Columns only grow: a drishti strip of 90 widens col4 from 60 to an absolute 90,
            // while a yuti strip widens col5.
            if (lenofcol.Value < szeofstk)
                if(!isyuti)
                { col4.Width = new GridLength(szeofstk); }
                else
                { col5.Width = new GridLength(szeofstk); }

         

            Grid.SetRow(stk, row);
            Grid.SetColumn(stk, col);
            grid.Children.Add(stk);
        }
    }
}
