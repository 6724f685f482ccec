/*
 * Shows a compatibility result: each time the page appears, it reads the stored "bdMM" property,
 * posts it as JSON to match/getCompatible with the selected language index, and shows the reply's
 * "result" value in a label.
 */
using System.Collections.Generic;
using System.Net.Http;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using RestSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class matchCompatible : ContentPage
    {
        /// <summary>
        /// Replaced by setData each time the page appears.
        /// </summary>
        public clsTorsatroMM bdMM;
        public matchCompatible()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(matchCompatible);
            lblHeading.Text = clsLanguage.getLanguageString("Compatibility");
   
        }
        void startindicator()
        {
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
        }
        void stopindicator()
        {
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            setData();
        }
        public void setData()
        {
            // The "bdMM" key must already exist in Application.Current.Properties, or the indexer
            // throws.
            bdMM = JsonConvert.DeserializeObject<clsTorsatroMM>(Application.Current.Properties["bdMM"].ToString());
            // Passing the data through clsTorsatroMM means only the fields that model declares are
            // posted.
            var json = JsonConvert.SerializeObject(bdMM);
            // For a language index of 2 the path is "match/getCompatible?lang=2"; the reply must
            // be a JSON object of string values.
            var response = JsonConvert.DeserializeObject<Dictionary<string, string>>(clsApi.PostApijson("match/getCompatible?lang=" + clsGen.getselectLangIndex().ToString(), json, "http://api.example/"));
            // A reply without a "result" key throws here.
            lblCompatibilityResult.Text = response["result"];
        }
    }
}
