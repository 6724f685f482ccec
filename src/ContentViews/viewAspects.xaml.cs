/*
 * Shows a triangular table of aspects between 13 planets in a grid. The constructor first builds
 * the header row and column of localized, colored planet names, then fills the body, so setData
 * relies on init having run. setData can be called again: it removes only the body labels,
 * recomputes the aspects and redraws them, leaving the headers in place.
 */
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Linq;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewAspects : ContentView
    {
        /// <summary>
        /// Aspect text from the last setData call, read as [column planet, row planet] using
        /// zero-based planet indexes.
        /// </summary>
        private string[,] aspectres;
        public viewAspects()
        {
            InitializeComponent();
            lblName.Text = clsLanguage.getLanguageString("Aspects");
            lblName.TextColor = clsGen.headingColor;

            init();

            setData();

        }

        private void init()
        {
            grid.Children.Clear();
            // This first row and column hold the blank corner cell; each pass of the loop adds one
            // more of each, giving a 14 by 14 grid.
            grid.RowDefinitions.Add(new RowDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            // add the empty label box
            var lblNull = new Label { BackgroundColor = Color.White };
            grid.Children.Add(lblNull, 0, 0);

            for ( int i=1; i <= 13; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                // Planet indexes run from 0 to 12 while grid positions run from 1 to 13, hence the
                // i - 1.
                string planet = clsGen.getPlnetLangwise(i - 1, false);
                var col = clsGen.getPlanetColor((i-1).ToString());
                var lbl = new Label { Text = planet, FontSize=13, WidthRequest=50,TextColor=col, BackgroundColor = Color.White, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions=LayoutOptions.FillAndExpand, VerticalOptions=LayoutOptions.FillAndExpand };
                grid.Children.Add(lbl, i, 0);

                grid.RowDefinitions.Add(new RowDefinition());
                var lbl2 = new Label { Text = planet,TextColor=col,WidthRequest=50, FontSize=13,BackgroundColor = Color.White, HorizontalTextAlignment = TextAlignment.Center,VerticalTextAlignment=TextAlignment.Center,HorizontalOptions=LayoutOptions.FillAndExpand,VerticalOptions=LayoutOptions.FillAndExpand };
                grid.Children.Add(lbl2, 0, i);
            }
        }

        public void setData()
        {
            // The ToList copy lets labels be removed without changing the sequence being walked;
            // anything in row 0 or column 0, including the corner, is kept.
            grid.Children.OfType<Label>().ToList().ForEach(x => { 
                if (Grid.GetRow(x) > 0 && Grid.GetColumn(x) > 0)
                {
                    grid.Children.Remove(x);
                }
            });
            
            clsAstroCalc calc = new clsAstroCalc();
            aspectres = calc.GetAspect(clsAstroCalc.pp);

            for (int i=1; i <= 13; i++)
            {
                // j <= i fills only the lower triangle and the diagonal, 91 cells in all; for
                // example, i = 3 and j = 2 put aspectres[1, 2] at column 2, row 3.
                for (int j=1; j <= i;j ++)
                {
                    var axres = aspectres[j-1, i-1];
                    var axresarr = axres.Split('\n');
                    Color backClr = Color.White;
                    // A cell is colored only when its first line is non-empty and a second line
                    // exists; for "A\n3" the value 3 is passed on, and a second line that is not
                    // an integer makes Convert.ToInt32 throw.
                    if(!string.IsNullOrEmpty(axresarr[0]) && axresarr.Count() > 1)
                    {
                        backClr = clsAstroCalc.getaspectColor(Convert.ToInt32(axresarr[1]));
                    }
                    var lblaxpects = new Label { Text = axres, FontSize = 13, WidthRequest = 50,BackgroundColor = backClr, HorizontalTextAlignment = TextAlignment.Center,VerticalTextAlignment=TextAlignment.Center,HorizontalOptions=LayoutOptions.FillAndExpand,VerticalOptions=LayoutOptions.FillAndExpand };
                    grid.Children.Add(lblaxpects, j, i);
                }
            }

        }

        private void cph(Label x)
        {
            if (Grid.GetRow(x) > 0 && Grid.GetColumn(x) > 0)
            {
                grid.Children.Remove(x);
            }
        }

    }
}
