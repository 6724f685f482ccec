/*
 * Shows numerology predictions for fortunate days, lucky colours, important years and lucky
 * jewellery. On its first appearance with a network connection, it reads a stored JSON list of
 * predictions from the application properties, filters it by id into four groups, and appends each
 * group's text to its own label. The text property then reads those labels back as heading and
 * body pairs.
 */
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgfortunatedays : ContentPage
    {
        /// <summary>
        /// Set only after a load runs, so a page shown while offline tries again on its next
        /// appearance.
        /// </summary>
        public bool appear;

        public pgfortunatedays()
        {
            InitializeComponent();
        }
        public string[] text
        {
            get
            {
                // Headings and label texts alternate in the array; the fortunate days text gets a
                // trailing period.
                return new string[] { "Fortunate Days", lbltext.Text + ".", "Lucky Colours", lbltextcolor.Text, "Important Years", lbltextyears.Text, "Lucky Jewellery", lbltextnum.Text };
            }
        }

        protected override void OnAppearing()
        {
            if (!appear)
            {
                if (!clsGen.NetConnected)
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
            string res = "";
            try
            {
                // The property indexer throws when the key is absent; the catch then calls
                // getnumPRedictionres and reads the key again.
                res = Application.Current.Properties["Prediction"].ToString();
            }
            catch (Exception)
            {
                clsNumerology.getnumPRedictionres();
                res = Application.Current.Properties["Prediction"].ToString();
            }
            try
            {
                lblh1.Text = clsLanguage.getLanguageString("Fortunate Days");
                lblh2.Text = clsLanguage.getLanguageString("Lucky Colours");
                lblh3.Text = clsLanguage.getLanguageString("Important Years");
                lblh4.Text = clsLanguage.getLanguageString("Lucky Jewellery");
                // The labels are cleared because the loops below append to them, so a repeated
                // load would otherwise duplicate text.
                lbltext.Text = lbltextcolor.Text = lbltextyears.Text = lbltextnum.Text = "";

                bdshort bddata = (bdshort)Application.Current.Properties["NumerologyInput"];
                var predictions = JsonConvert.DeserializeObject<System.Collections.Generic.List<clsnumprediction>>(res);
                // Contains matches the id as a substring. Each match adds a line, so two matches
                // "a" and "b" give "a\nb\n".
                var FordData = predictions.Where(x => x.id.Contains("fortunatedays")).ToList();
                var ColorD = predictions.Where(x => x.id.Contains("luckycolors")).ToList();
                var yearD = predictions.Where(x => x.id.Contains("importantyears")).ToList();
                var jewelD = predictions.Where(x => x.id.Contains("luckyjewelsandstones")).ToList();
                jewelD.ForEach(x => lbltextnum.Text += x.prediction + "\n");
                FordData.ForEach(x => lbltext.Text += x.prediction + "\n");
                ColorD.ForEach(x => lbltextcolor.Text += x.prediction + "\n");
                yearD.ForEach(x => lbltextyears.Text += x.prediction + "\n");
            }
            catch (Exception)
            {
            }
        }
    }
}
