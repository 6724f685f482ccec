/*
 * Shows vocation predictions on a page. On the first appearance with a network connection, it
 * reads a JSON prediction list cached in the application properties, or calls
 * clsNumerology.getnumPRedictionres when the list is absent. It then appends each entry whose id
 * contains "vocation" to the label.
 */
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgvocation : ContentPage
    {
        /// <summary>
        /// Set only after a load attempt with connectivity, so later appearances do not append
        /// predictions again.
        /// </summary>
        public bool appear;
        public pgvocation()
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

            if (appear == false)
            {
                bool Isinternet = clsGen.NetConnected;
                if (Isinternet == false)
                {
                    DisplayAlert("Kundli Chakra 2021", "Internet Required to Continue", "Ok");
                    // Returning here leaves appear false, so the next appearance checks the
                    // connection again.
                    return;
                }
                else
                {
                    appearPage();
                }
                appear = true;
            }
        }
        public void appearPage()
        {
            string jsonRes = "";
            try
            {
                // A missing "Prediction" key throws, which sends control to the fallback below.
                jsonRes = Application.Current.Properties["Prediction"].ToString();
            }
            catch (Exception ex)
            {
                clsNumerology.getnumPRedictionres();
                jsonRes = Application.Current.Properties["Prediction"].ToString();
            }
            // Any exception here is swallowed, leaving whatever text was appended before the
            // failure.
            try
            {
                lblh.Text = clsLanguage.getLanguageString("Vocation");
                // Cleared first because matches are appended with +=.
                lbltext.Text = "";
                var res = (bdshort)Application.Current.Properties["NumerologyInput"];
                var rs = JsonConvert.DeserializeObject<List<clsnumprediction>>(jsonRes);
                // The case-sensitive substring match on id adds each matching prediction followed
                // by a newline.
                rs.Where(x => x.id.Contains("vocation")).ToList().ForEach(x =>
                {
                    lbltext.Text += x.prediction + "\n";
                });
            }
            catch (Exception ex)
            {

            }

        }
    }
}
