using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Character : ContentPage
    {
        public bool appear = false;
        public string[] text
        {
            get
            {
                return new string[]
                {
                    lbltext.Text+"."
                };
            }
        }
        public Character()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            // The readings are appended to the label, so loading them again on a later appearance
            // would repeat them.
            if (!appear)
            {
                appearPage();
            }
        }
        public void appearPage()
        {
            string prediction = "";
            try
            {
                prediction = Application.Current.Properties["Prediction"].ToString();
            }
            catch (Exception)
            {
                // This fetch is expected to fill "Prediction". If the key is still absent, the
                // next read throws.
                clsNumerology.getnumPRedictionres();
                prediction = Application.Current.Properties["Prediction"].ToString();
            }
            bdshort numero = (bdshort)Application.Current.Properties["NumerologyInput"];
            lblh.Text = Gen_Classes.clsLanguage.getLanguageString("Character");
            lbltext.Text = "";
            // A leading zero is dropped so the id matches, e.g. "05" becomes "5" and the id
            // becomes "character5". Only "01" to "09" reach this branch, and each has just the one
            // zero. An empty Date throws here.
            // Stripped in a copy: numero is the shared "NumerologyInput" of the other tabs.
            string date = numero.Date;
            if (date[0].ToString() == "0")
            {
                date = date.Replace("0", "");
            }

            JsonConvert.DeserializeObject<List<clsnumprediction>>(prediction).Where(x => x.id == "character" + date).ToList().ForEach(x =>
            {

                lbltext.Text = lbltext.Text + x.prediction + "\n";

            });
            appear = true;
        }
    }
}
