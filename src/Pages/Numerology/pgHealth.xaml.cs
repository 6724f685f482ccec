/*
 * Shows numerology health predictions read as JSON from application properties, loading once per
 * page instance and only while connected; a match-mode constructor instead clears the headings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using torsaTro.Gen_Classes;
using Newtonsoft.Json;
using torsaTro.Models;
namespace torsaTro.Pages.Numerology {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgHealth : ContentPage{
        public bool appear = false;
        bool openfromMatch = false;
        public string[] text {
            // First label's text gets a trailing period; the second label's text is returned as it
            // is.
            get { return new string[] { lbltext.Text + ".", lbltext2.Text }; }
        }
        public pgHealth(){
            InitializeComponent();
        }
        /// <summary>
        /// The argument's value is not read; calling this constructor always selects match mode.
        /// </summary>
        public pgHealth(bool matchbyname) {
            InitializeComponent();
            openfromMatch = true;
        }
        protected override void OnAppearing(){
        // The flag is set only after a load, so a disconnected appearance retries on the next one.
        if (!appear){
            if (!clsGen.NetConnected){
                  DisplayAlert("Kundli Chakra 2021", "Internet Required to Continue", "Ok");
                return;
            }
            if (!openfromMatch){
                appearPage();
            }else {
                appearMatchPage();
            }
                appear = true;
            }
        }
        private void appearMatchPage() {
            string res = Application.Current.Properties["Prediction"].ToString();
            try {
                lblh.Text = "";
                lblh2.Text = "";
            }catch (Exception e){

            }
        }
        public void appearPage() {
            string res = "";
            try {
                res = Application.Current.Properties["Prediction"].ToString();
            }catch (Exception e) {
                // When the key is absent, this call runs and the key is read again.
                clsNumerology.getnumPRedictionres();
                res = Application.Current.Properties["Prediction"].ToString();
            }

            try {
                lblh.Text = clsLanguage.getLanguageString("Health");
                lbltext.Text = "";
                bdshort KI = (bdshort)Application.Current.Properties["NumerologyInput"];
                // Keeps entries whose id contains "health" (case-sensitive); two matches "A" and
                // "B" yield "A\nB\n".
                List<clsnumprediction> dtl = JsonConvert.DeserializeObject<List<clsnumprediction>>(res).Where(x => x.id.Contains("health")).ToList();
                dtl.ForEach(x => { lbltext.Text = lbltext.Text + x.prediction + "\n"; });
            }catch(Exception e) {

            }
        }
    }
}
