/*
 * Finds the planets marked retrograde in the current lagna chart and posts their numbers, with the
 * selected language index, to a remote prediction endpoint. It then builds one rounded frame per
 * planet, holding the planet's symbol and name and its prediction texts. If no planet is
 * retrograde, a single message frame is shown instead. OnAppearing runs setData only once, guarded
 * by appear.
 */
using torsaTro.Models;
using torsaTro.Pages.Transit;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgRetroGration : ContentPage
    {
        public bool appear;
        /// <summary>
        /// Indexed by planet number, the same index used with unicodePlanets when each card is
        /// labelled.
        /// </summary>
        string[] plnames = AstroClasses.clsAstroCalc.getPlanetNamesFull();
        public pgRetroGration()
        {
            InitializeComponent();

        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                setData();
                appear = true;
            }
        }
        public void setData()
        {
            // A chart entry counts only when it has a non-empty "Retrograde" value; its "Planets"
            // value is parsed as the planet number, so an entry with Planets "4" adds 4.
            List<int> lst = new List<int>();
            foreach(Dictionary<string,string> dc in AstroClasses.clsAstroCalc.lagnachart)
            {
                if (dc.ContainsKey("Retrograde"))
                {
                    if (!string.IsNullOrEmpty(dc["Retrograde"]))
                    {
                        lst.Add(Convert.ToInt32(dc["Planets"]));
                    }
                }
               
               
            }
            if (lst.Count > 0)
            {
                // The request is sent only when at least one planet is retrograde.
                string result = getResult(lst);

                // Any exception while parsing the reply or building cards is caught and ignored,
                // so no cards from this reply appear.
                try
                {
                    List<transGenralDetailed> trans = JsonConvert.DeserializeObject<List<transGenralDetailed>>(result);

                    // Each distinct planet number in the reply, in order of first appearance, gets
                    // exactly one card holding all of its texts.
                    foreach (int i in trans.GroupBy(x => x.planet).Select(x => x.Key).ToList())
                    {
                        var filter = trans.Where(x => x.planet == i).ToList();
                        var frame = new Frame()
                        {
                            CornerRadius = 10,
                            Margin = new Thickness(10),
                            Padding = new Thickness(5)
                        };
                        var stk = new StackLayout();

                        var lblPlanet = new Label()
                        {
                            Text = AstroClasses.clsAstroCalc.unicodePlanets[i] + "  " + plnames[i],
                            TextColor = Color.FromHex("#0068eb"),
                            FontSize = 20,
                            TextDecorations = TextDecorations.Underline,
                            HorizontalTextAlignment = TextAlignment.Center
                        };
                        stk.Children.Add(lblPlanet);
                        // Each text gets a bullet and a line break: for texts "A" and "B", the
                        // joined value is "A\n⬤B\n", and the leading bullet makes it "⬤A\n⬤B\n".
                        var lblResult = new Label()
                        {
                            Text = "⬤" + string.Join("⬤", filter.Select(x => x.text + "\n").ToList())
                        };
                        stk.Children.Add(lblResult);

                        frame.Content = stk;
                        stkPredcition.Children.Add(frame);
                    }
                }
                catch (Exception)
                {

                }
            }
            else
            {
                var frame = new Frame()
                {
                    CornerRadius = 10,
                    Margin = new Thickness(10),
                    Padding = new Thickness(5)
                };
                var lblText = new Label()
                {
                   
                    Text =Gen_Classes.clsLanguage.getLanguageString("No Planets found in Retrograde motion in your Natal Chart"),
                    TextColor = Color.FromHex("#0068eb"),
                    FontSize = 20,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                frame.Content = lblText;
                stkPredcition.Children.Add(frame);
            }
            // This also marks the page as loaded when the public setData is called directly rather
            // than from OnAppearing.
            appear = true;
        }
        private string getResult(List<int> lst)
        {
            string json = JsonConvert.SerializeObject(lst);
           
            // The selected language index goes in the query string, so the server returns the
            // texts in that language.
            return clsApi.PostApijson("Transit/getRetPred?lang="+ Gen_Classes.clsGen.getselectLangIndex().ToString() , json, @"http://astro.example/");
           
        }
    }
}
