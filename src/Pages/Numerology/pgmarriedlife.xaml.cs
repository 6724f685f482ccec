/*
 * Shows married-life numerology predictions: on first successful appearance it reads a cached JSON
 * prediction list from app properties, fetching it if absent, keeps the entries matching the
 * stored gender and writes their text into a label. The text property returns that label content
 * with a period appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgmarriedlife : ContentPage
    {
        /// <summary>
        /// Set only after a load runs, so an appearance while offline shows the alert and tries
        /// again next time.
        /// </summary>
        public bool appear;
        public pgmarriedlife()
        {
            InitializeComponent();
        }
        public string[] text
        {
            get
            {
                return new string[] { lbltext.Text + "." };
            }
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                if (!Gen_Classes.clsGen.NetConnected)
                {
                    DisplayAlert("Kundli Chakra 2021", "Internet Required to Continue", "Ok");
                    return;
                }
                appearPage();
                appear = true;
            }
           
        }
        public void appearPage()
        {
           
           
            string predictionres = "";
            try
            {
                // A missing "Prediction" key throws here, which triggers the fetch and a second
                // read; if that read fails too, the exception escapes.
                predictionres = App.Current.Properties["Prediction"].ToString();
            }
            catch(Exception)
            {
                Gen_Classes.clsNumerology.getnumPRedictionres();
                predictionres = App.Current.Properties["Prediction"].ToString();
            }
            try
            {
                lblh.Text = Gen_Classes.clsLanguage.getLanguageString("Married Life");
                lbltext.Text = "";
                bdshort bdnum = (bdshort)App.Current.Properties["NumerologyInput"];
                List<clsnumprediction> lstpred = JsonConvert.DeserializeObject<List<clsnumprediction>>(predictionres);
                List<clsnumprediction> selpred;
                // Gender "0" keeps ids containing "husband"; any other value keeps ids containing
                // "wife".
                if (bdnum.gender == "0")
                {
                     selpred = lstpred.Where(x => x.id.Contains("husband")).ToList();
                }
                else
                {
                    selpred = lstpred.Where(x => x.id.Contains("wife")).ToList();
                }
                // Each prediction ends with a newline, so the label also ends with one.
                selpred.ForEach(x => lbltext.Text += x.prediction + "\n");
               
            }
            catch (Exception)
            {

            }
        }
    }
}
