/*
 * Posts the current birth data as JSON to a remote endpoint on first appearance and shows the
 * reply: a text in a label and a list of names with meanings in a list view. The busy indicator is
 * started before the blocking request and stopped after the list is bound.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgNamkaranSuggest : ContentPage
    {
        /// <summary>
        /// Set after the first load so that returning to the page does not request and rebind the
        /// names again.
        /// </summary>
        bool appear;
        public pgNamkaranSuggest()
        {
            InitializeComponent();
            this.Title =Gen_Classes.clsLanguage.getLanguageString("Naamkaran"); 
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                setResult();
                appear = true;

            }
        }
        private async void setResult()
        {
            await Gen_Classes.clsGen.startindicator();
            Models.torsatro bdt = AstroClasses.clsAstroCalc.currentBirthdta;
            var results = getResult(bdt);
            // The reply must be a JSON array of at least two strings: element 0 is shown as text,
            // and element 1 is itself a JSON list of clsName objects.
            string[] spl = JsonConvert.DeserializeObject<string[]>(results);
            List<clsName> lst = JsonConvert.DeserializeObject<List<clsName>>(spl[1]);
            lstViewNames.ItemsSource = lst;
            lblNaamakshar.Text = spl[0];
            Gen_Classes.clsGen.stopindicator();
        }
        private string getResult(Models.torsatro bd)
        {
            string json = JsonConvert.SerializeObject(bd);

            return clsApi.PostApijson("Common/getNames", json, @"http://astro.example/");

        }
    }
    /// <summary>
    /// Property names must match the keys in that nested JSON list for deserialization to fill
    /// them.
    /// </summary>
    public class clsName
    {
        public string Name { get; set; }
        public string Meaning { get; set; }

    }
}
