using System;
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.LalKitab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Lalkitab : ContentPage
    {
        public bool appear;
        public Lalkitab()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(Lalkitab);
            // The quick view of this page shows the Lal Kitab lagna and moon charts.
            Quickshow.islalkitab = true;
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                appearPage();
            }
        }
        /// <summary>
        /// Draws the Lal Kitab kundli of the current chart; in the North style the first house
        /// carries sign number 1, as in the Lal Kitab quick view.
        /// </summary>
        public void appearPage()
        {
            try
            {
                string title = clsLanguage.getLanguageString("Lal Kitab") + " " + clsLanguage.getLanguageString("Kundli");
                var lagnachart = clsAstroCalc.lagnachart;
                gridLagnaChart.Children.Clear();
                if (clsAppSettings.ChartStyle == chartstyle.North)
                {
                    NorthChart1 chart = new NorthChart1(lagnachart, Convert.ToInt32(lagnachart[0]["Rashi"]) + 1, title, false, 0, 300, Tooltype.lagnachart, false, true);
                    gridLagnaChart.Children.Add(chart);
                    chart.setRashiNo(1);
                }
                else if (clsAppSettings.ChartStyle == chartstyle.South)
                {
                    gridLagnaChart.Children.Add(new SouthChart(lagnachart, title, Tooltype.lagnachart, false));
                }
                else if (clsAppSettings.ChartStyle == chartstyle.Bangla)
                {
                    gridLagnaChart.Children.Add(new BanglaChart(lagnachart, title, Tooltype.lagnachart));
                }
            }
            catch (Exception)
            {
            }
            appear = true;
        }
    }
}
