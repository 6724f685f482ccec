/*
 * Shows the Lal Kitab planet-combination readings of the current chart, one card each. appearPage
 * posts the birth data only when no reply is stored in the shared app property. It then builds the
 * cards from that reply and fills text with each heading and reading in order. OnAppearing calls
 * it again only until one load has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.LalKitab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class lalkitabCombinationGrahphal : ContentPage
    {
        /// <summary>
        /// Set only after a full successful build, so OnAppearing keeps retrying after a failure.
        /// </summary>
        public bool appear;
        /// <summary>
        /// Headings and readings alternate in card order: heading, text, heading, text.
        /// </summary>
        public string[] text;
        public lalkitabCombinationGrahphal()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(lalkitabCombinationGrahphal);
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                appearPage();
            }
        }
        /// <summary>
        /// Shows one card per Grah Yuti (planets sharing a Lal Kitab house) with its reading. The
        /// reply is kept in "combinationPrediction" until the chart changes.
        /// </summary>
        public void appearPage()
        {
            string[] plnames = clsAstroCalc.getPlanetNamesFull();
            List<string> alltext = new List<string>();
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            try
            {
                // A stored reply is reused without asking the server, so the page can be rebuilt
                // without a network request.
                if (!clsGen.CheckPropertiesContains("combinationPrediction"))
                {
                    string request = JsonConvert.SerializeObject(clsAstroCalc.currentBirthdta);
                    Application.Current.Properties["combinationPrediction"] = clsApi.PostApijson("LalKitab/getCombinationPred?lang=" + clsGen.getselectLangIndex().ToString(), request, "http://astro.example/");
                }
                // A JSON array of {"plnum": planet indexes joined by '-', "house": 1-12, "text"}.
                List<Dictionary<string, string>> lst = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(Application.Current.Properties["combinationPrediction"].ToString());
                mainstack.Children.Clear();
                foreach (Dictionary<string, string> yuti in lst)
                {
                    // For plnum "1-4" and house "7" this gives plnames[1] + "-" + plnames[4] + "
                    // (House 7)". A piece that is not a number or is out of range throws, and the
                    // catch then drops the stored reply.
                    string heading = string.Join("-", yuti["plnum"].Split('-').Select(x => plnames[Convert.ToInt32(x)])) + " (" + clsLanguage.getLanguageString("House") + " " + yuti["house"] + ")";
                    StackLayout stk = new StackLayout();
                    stk.Children.Add(new Label() { Text = heading, TextColor = clsGen.headingColor, FontSize = 16, TextDecorations = TextDecorations.Underline, HorizontalTextAlignment = TextAlignment.Center });
                    stk.Children.Add(new Label() { Text = yuti["text"] });
                    mainstack.Children.Add(new Frame() { CornerRadius = 10, Margin = new Thickness(10), Padding = new Thickness(10), Content = stk });
                    alltext.Add(heading);
                    alltext.Add(yuti["text"]);
                }
                // An empty array still counts as a successful load: appear becomes true and the
                // message replaces the cards.
                if (lst.Count == 0)
                {
                    mainstack.Children.Add(new Label() { Text = clsLanguage.getLanguageString("No Result Found"), HorizontalOptions = LayoutOptions.Center });
                }
                // Replaced only after every card is built; on failure the previous array stays.
                text = alltext.ToArray();
                appear = true;
            }
            catch (Exception)
            {
                // Dropping the stored reply makes the next appearance ask the server again. Cards
                // added before the failure stay on screen until the next Clear.
                Application.Current.Properties.Remove("combinationPrediction");
            }
            // Placed after the try/catch so the loading page closes on success and on failure
            // alike.
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }
    }
}
