/*
 * Shows numerology "Marriage & Friends" predictions on the page's first appearance, if the device
 * is online. It reads prediction JSON stored in application properties, generating it first if
 * missing, and then writes the matching entries into a label.
 */
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pgmarragenadfriends : ContentPage
	{
        /// <summary>
        /// Set only after a load is attempted, so a page that was opened offline retries the next
        /// time it appears.
        /// </summary>
        public bool appear;
        public pgmarragenadfriends ()
		{
			InitializeComponent ();

        }
        /// <summary>
        /// Returns the label's current text with a period appended, as a one-element array.
        /// </summary>
        public string[] text {
            get {
                return new string[] { lbltext.Text + "." };
            }
        }
        protected override void OnAppearing() {
            if (!appear)
            {
                if (!clsGen.NetConnected) { DisplayAlert("Kundli Chakra 2021", "Internet Required to Continue", "Ok"); return; }
               
                appearPage();
                appear = true;
            }

        }
        public  void appearPage() {
            string prediction = "";
            try
            {
                 // If reading this property throws, the catch generates the predictions and then
                 // reads the property again.
                 prediction = Application.Current.Properties["Prediction"].ToString();
            }
            catch (Exception) { clsNumerology.getnumPRedictionres(); prediction = Application.Current.Properties["Prediction"].ToString(); }
            try
            {
               
                lblh.Text = clsLanguage.getLanguageString("Marriage & Friends");
                // Cleared first because the loop below appends to the label.
                lbltext.Text = "";
                var numterologyin = (bdshort)Application.Current.Properties["NumerologyInput"];
                var predict = JsonConvert.DeserializeObject<List<clsnumprediction>>(prediction);
                // Each entry whose id contains "marriageandfriends" appends its prediction and a
                // newline, in list order; two matches A and B give "A\nB\n".
                predict.Where(x => x.id.Contains("marriageandfriends")).ToList().ForEach(x => { lbltext.Text +=   x.prediction + "\n"; });
            }
            catch (Exception) { }
          
        }
    }
}
