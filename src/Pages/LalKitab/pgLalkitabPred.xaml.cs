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
    public partial class pgLalkitabPred : ContentPage
    {
        public bool appear;
        /// <summary>
        /// Name, reading and remedies of each planet shown, for the tabbed page's speech.
        /// </summary>
        public string[] text;
        public pgLalkitabPred()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(pgLalkitabPred);
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                appearPage();
            }
        }
        public void appearPage()
        {
            text = setGrahphal(this, 1);
            appear = text != null;
        }

        /// <summary>
        /// Fills lblpl1..3, lblGrahphal1..3 and lblUpaay1..3 of the page with the Lal Kitab
        /// readings of three planets, firstPlanet and the two after it. The readings of all nine
        /// planets come in one reply, kept in "allPrediction" for the other planet tabs; a reply
        /// that cannot be read is dropped so the next appearance asks again, and null is returned.
        /// </summary>
        internal static string[] setGrahphal(ContentPage page, int firstPlanet)
        {
            List<string> text = new List<string>();
            string[] p = clsAstroCalc.getPlanetNamesFull();
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            try
            {
                if (!clsGen.CheckPropertiesContains("allPrediction"))
                {
                    string request = JsonConvert.SerializeObject(clsAstroCalc.currentBirthdta);
                    Application.Current.Properties["allPrediction"] = clsApi.PostApijson("LalKitab/getLalkitabPred?lang=" + clsGen.getselectLangIndex().ToString(), request, "http://astro.example/");
                }
                // The reply is a JSON object of JSON string arrays: "N-Grahphal" and "N-Upaay"
                // for each planet N from 1 (Sun) to 9 (Ketu).
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(Application.Current.Properties["allPrediction"].ToString());
                for (int i = 1; i <= 3; i++)
                {
                    int pl = firstPlanet + i - 1;
                    List<string> grahphal = JsonConvert.DeserializeObject<List<string>>(dic[pl + "-Grahphal"]);
                    List<string> upaay = JsonConvert.DeserializeObject<List<string>>(dic[pl + "-Upaay"]);
                    Label lblpl = page.FindByName<Label>("lblpl" + i);
                    Label lblGrahphal = page.FindByName<Label>("lblGrahphal" + i);
                    Label lblUpaay = page.FindByName<Label>("lblUpaay" + i);
                    lblpl.Text = p[pl];
                    lblGrahphal.Text = string.Join("\n", grahphal);
                    lblUpaay.Text = upaay.Any(x => !string.IsNullOrEmpty(x)) ? clsLanguage.getLanguageString("Upaay") + "\n-" + string.Join("\n-", upaay) : "";
                    text.Add(lblpl.Text);
                    text.Add(lblGrahphal.Text);
                    text.Add(lblUpaay.Text);
                }
            }
            catch (Exception)
            {
                Application.Current.Properties.Remove("allPrediction");
                text = null;
            }
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
            return text?.ToArray();
        }
    }
}
