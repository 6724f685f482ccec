/*
 * Lists each of the nine planets with its house in the current lagna chart and the server's
 * definitions for it. setData posts the birth data every time it runs and stores no reply.
 * OnAppearing repeats setData until one run finishes without an exception.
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
    public partial class pgGrahParibhasha : ContentPage
    {
        /// <summary>
        /// Stays false after any exception, so the next appearance posts the request again.
        /// </summary>
        bool appear;
        public pgGrahParibhasha()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(pgGrahParibhasha);
            Title = clsLanguage.getLanguageString("Grah Paribhasha");
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                setData();
            }
        }
        /// <summary>
        /// One card per planet, Sun to Ketu: its Lal Kitab house in the current chart and the
        /// server's definitions of the planet in that house.
        /// </summary>
        void setData()
        {
            string[] plnames = clsAstroCalc.getPlanetNamesFull();
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            try
            {
                string request = JsonConvert.SerializeObject(clsAstroCalc.currentBirthdta);
                string result = clsApi.PostApijson("LalKitab/getGrahParibhasha?lang=" + clsGen.getselectLangIndex().ToString(), request, "http://astro.example/");
                // A JSON object: planet index "1".."9" to a JSON string array of definitions.
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(result);
                mainstack.Children.Clear();
                for (int i = 1; i <= 9; i++)
                {
                    // The house comes from the locally held lagna chart, not from the reply: it is
                    // the row whose Planets value equals the index, e.g. "3". If no row matches,
                    // First throws and the catch leaves the page partly filled.
                    string house = clsAstroCalc.lagnachart.First(x => x["Planets"] == i.ToString())["House"];
                    // Each value is itself JSON text, so it is decoded a second time into the
                    // definitions.
                    string[] paribhasha = JsonConvert.DeserializeObject<string[]>(dic[i.ToString()]);
                    StackLayout stk = new StackLayout();
                    stk.Children.Add(new Label() { Text = plnames[i] + " (" + clsLanguage.getLanguageString("House") + " " + house + ")", TextColor = clsGen.getPlanetColor(i.ToString()), FontSize = 16, TextDecorations = TextDecorations.Underline, HorizontalTextAlignment = TextAlignment.Center });
                    // For definitions ["a","b"] this gives "⬤ a\n⬤ b", one bullet per line.
                    stk.Children.Add(new Label() { Text = "⬤ " + string.Join("\n⬤ ", paribhasha) });
                    mainstack.Children.Add(new Frame() { CornerRadius = 10, Margin = new Thickness(10), Padding = new Thickness(10), Content = stk });
                }
                // Reached only when all nine cards were built.
                appear = true;
            }
            catch (Exception)
            {
            }
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }
    }
}
