/*
 * Fills a two-column grid with the Avakhada chakra of clsAstroCalc.currentBirthdta. setData posts
 * the chart, checks the reply with clsApi.chkErrstatus, and then writes one row per caption/key
 * pair of arrAvakhda, with the caption in column 0 and the translated reply value in column 1.
 * OnAppearing calls setData until one call succeeds, while Quickshow_ChangeData reloads every time
 * it fires.
 */
using System;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    /// <summary>
    /// Avakhada chakra of the loaded chart (horoscopePage child 2), from AvakhdaChakra/getAvakhda.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgAvkahda : ContentPage
    {
        /// <summary>
        /// Becomes true only after the grid has been filled, so a failed load is retried on the
        /// next appearance.
        /// </summary>
        public bool appear = false;

        // Caption shown, and the key of the reply it is read from (the same pairs horoscopePage shares).
        string[,] arrAvakhda = new string[,] {
            { "Varna", "Varna" }, { "Vashya", "Vashya" }, { "Tara", "Tara" }, { "Yoni", "Yoni" },
            { "Graha Maitri", "Graha_Maitri" }, { "Graha Gana", "Graha_Gana" }, { "Bhakoot", "Bhakoot" },
            { "Nadi", "Nadi" }, { "Yunja", "Yunja" }, { "Hansak", "Hansak" }, { "Janam Alphabet", "Janam_Alphabet" },
            { "Namakshar Varga", "Namakshar_Varga" }, { "Janam Rashi paya", "Janam_Rashi_paya" },
            { "Janam Nak Paya", "Janam_Nak_Paya" }, { "Janam Rashi Lord", "Janam_Rashi_Lord" },
            { "Janam Nakshatra", "Janam_Nak_Charan" }, { "Janam Nak Lord", "Janam_Nak_Lord" } };

        public pgAvkahda()
        {
            InitializeComponent();
            lblHeading.Text = clsLanguage.getLanguageString("Avkahda");
        }

        protected override void OnAppearing()
        {
            if (!appear)
            {
                setData();
            }
        }

        public void setData()
        {
            activity.IsRunning = true;
            // The grid is emptied before the request, so a failed reload leaves it blank instead
            // of showing the previous chart.
            gridAvakhda.Children.Clear();
            gridAvakhda.RowDefinitions.Clear();
            string result = clsApi.PostApijson("AvakhdaChakra/getAvakhda?lang=" + clsGen.getselectLangIndex().ToString(), JsonConvert.SerializeObject(clsAstroCalc.currentBirthdta), "http://astro.example/");
            // When the first entry of the status check is "0", nothing is drawn and appear stays
            // false.
            if (clsApi.chkErrstatus(result)[0] != "0")
            {
                try
                {
                    JObject jsonObject = JObject.Parse(result);
                    // One row per pair: 17 pairs give rows 0 to 16.
                    for (int i = 0; i < arrAvakhda.GetLength(0); i++)
                    {
                        gridAvakhda.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        gridAvakhda.Children.Add(new Label { Text = clsLanguage.getLanguageString(arrAvakhda[i, 0]), FontSize = 16 }, 0, i);
                        // The key is used as a JSON path into the reply; a key the reply lacks
                        // gives a null value, which is passed to getLanguageString like any other
                        // value.
                        gridAvakhda.Children.Add(new Label { Text = clsLanguage.getLanguageString((string)jsonObject.SelectToken(arrAvakhda[i, 1])), FontSize = 16, TextColor = Color.Black, ClassId = "NA" }, 1, i);
                    }
                    appear = true;
                }
                catch (JsonReaderException)
                {
                }
            }
            activity.IsRunning = false;
        }

        /// <summary>
        /// Reloads unconditionally, even when appear is already true.
        /// </summary>
        private void Quickshow_ChangeData(object sender, EventArgs e)
        {
            setData();
        }
    }
}
