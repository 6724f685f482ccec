/*
 * Shows the lagna chart in the style chosen in the app settings and fills labels with gemstone
 * suggestions for the first, fifth and ninth houses. Chart rows come from clsAstroCalc.lagnachart
 * and house data from clsPredictions.getGemsPrediction(clsAstroCalc.pp), so those values must be
 * set before the page appears. The appear flag keeps setData from running again on later
 * appearances. The ask button sends logged-in users to AskQuestions and others to loginuser.
 */
using System;
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Predictions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgGems : ContentPage
    {
        /// <summary>
        /// Set only for the North style; South and Bangla charts are added to the grid without a
        /// field keeping them.
        /// </summary>
        NorthChart1 lagnachart;
        public bool appear = false;
        public pgGems()
        {
            InitializeComponent();
            clsGen.CurrentPage = "pgGems";
        }
       
        protected override void OnAppearing()
        {
            if (!appear) 
            {
                setData(); appear = true;
            }
           
        }

       public void setData()
        {
            try
            {
                string strLagnaChart = clsLanguage.getLanguageString("Lagna Chart");

                var sampleData = clsAstroCalc.lagnachart;

                // Clearing first keeps a rerun of setData from stacking a second chart in the
                // grid.
                gridLagnaChart.Children.Clear();

                if (Models.clsAppSettings.ChartStyle == Models.chartstyle.North)
                {
                    // The North chart is given the first row's Rashi plus one, so a Rashi of 3
                    // becomes 4.
                    lagnachart = new ContentViews.NorthChart1(sampleData, Convert.ToInt32(sampleData[0]["Rashi"]) + 1, "Lagna Chart"
                        , false, 0, 300,Tooltype.lagnachart,false,false);
                    gridLagnaChart.Children.Add(lagnachart);
                }
                else if (Models.clsAppSettings.ChartStyle == Models.chartstyle.South)
                {
                    gridLagnaChart.Children.Add(new ContentViews.SouthChart(sampleData, strLagnaChart,Tooltype.lagnachart,false));
                }
                else if (Models.clsAppSettings.ChartStyle == Models.chartstyle.Bangla)
                {
                    gridLagnaChart.Children.Add(new ContentViews.BanglaChart(sampleData, strLagnaChart,Tooltype.lagnachart));
                }

                //Get the Gems Prediction string
                string[,] sPrediction = clsPredictions.getGemsPrediction(clsAstroCalc.pp);

                // Each row of sPrediction is one house (0 first, 1 fifth, 2 ninth); column 0
                // indexes these planet names, column 1 indexes the rashi names, and column 2 holds
                // stone and purpose joined by an underscore.
                string[] rPlanetNames = clsAstroCalc.getPlanetNames(false);
                    
                string [] rRashilist = clsAstroCalc.getRashiNames(false);

                string planet = rPlanetNames[Convert.ToInt32(sPrediction[0,0])];
                string planet1 = rPlanetNames[Convert.ToInt32(sPrediction[1, 0])];
                string planet2 = rPlanetNames[Convert.ToInt32(sPrediction[2, 0])];

                //Assign the values to fields 
                lblrashidetails.Text = "Sign of First House is "+rRashilist[Convert.ToInt32(sPrediction[0,1])] + " " +
                    "and Its lord is " + planet +"\n\n" +
                    "Sign of Fifth House is " + rRashilist[Convert.ToInt32(sPrediction[1,1])] + " " +
                    "and Its lord is " + planet1 + "\n\n" +
                    "Sign of Ninth House is " + rRashilist[Convert.ToInt32(sPrediction[2,1])] + " " +
                    "and Its lord is " + planet2 ;


                // Piece 0 is the stone name and piece 1 its purpose; a string without an
                // underscore throws IndexOutOfRangeException, which the catch below absorbs,
                // leaving the remaining labels unchanged.
                string [] sFirstHouse = sPrediction[0,2].Split('_');
                // Despite its name, this reads row 1, the fifth house.
                string [] sSecondHouse = sPrediction[1,2].Split('_');
                string [] sNinthHouse = sPrediction[2,2].Split('_');


                lblFisrtHouse.Text = "The stone of "+planet+"..i.e.."+sFirstHouse[0]+" is for.."+sFirstHouse[1];
                lblFifthHouse.Text = "The stone of "+planet1+"..i.e.."+sSecondHouse[0]+" is for.."+sSecondHouse[1];

                lblNinthtHouse.Text = "The stone of "+planet2+"..i.e.."+sNinthHouse[0]+" is for.."+sNinthHouse[1];



            }
            catch (Exception )
            {
               //Do Nothing - Bury the Exception
            }
        }

        async void btnAsknow_Clicked(System.Object sender, System.EventArgs e)
        {
            if (clsGen.isUserLogin)
            {
                await App.Current.MainPage.Navigation.PushAsync(new AskQuestions());
            }
            else
            {
                // This push is not awaited, so the handler returns before the login page finishes
                // opening.
                _ = App.Current.MainPage.Navigation.PushAsync(new loginuser(false));
            }
        }
    }
}
