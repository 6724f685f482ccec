/*
 * Fills a prediction page from a string array: the first two entries go to the description and
 * observation labels, and a non-empty third entry fills and reveals the remedies frame.
 */
using Supremes;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Predictions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class manglikPrediction : ContentPage
    {
        /// <summary>
        /// res must hold at least two entries, or indexing res[1] throws.
        /// </summary>
        public manglikPrediction(string[] res)
        {
            InitializeComponent();
            Gen_Classes.clsGen.CurrentPage = "manglikPrediction";
            lblremedies.Text = Gen_Classes.clsLanguage.getLanguageString("Remedies");
            lblGt.Text = Gen_Classes.clsLanguage.getLanguageString("General Theory");
            lblos.Text = Gen_Classes.clsLanguage.getLanguageString("Our Study");
            lbldes.Text = res[0];
            lblobs.Text = res[1];
            // With only two entries, the remedies frame keeps its XAML default visibility.
            if (res.Count() > 2)
            {
                if (!string.IsNullOrEmpty(res[2]))
                {
                    framerem.IsVisible = true;
                    lblrem.Text = res[2];
                }
            }
        }
    }
}
