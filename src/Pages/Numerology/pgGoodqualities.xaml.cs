/*
 * Shows a numerology reading split into good qualities and drawbacks. On the first appearance with
 * a network connection, the page reads the JSON prediction list cached in application properties,
 * creating it if it is absent, and fills two labels. The text property then returns the headings
 * and label contents as a four-element array.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using System.Linq;
namespace torsaTro.Pages.Numerology
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pgGoodqualities : ContentPage
	{
        #region variables
        /// <summary>
        /// This is set only after a successful load, so later appearances skip reloading. When
        /// offline it stays false, and the next appearance tries again.
        /// </summary>
        public bool appear;
        #endregion
        #region
        public string[] text{
            get{
                // This reads the labels at call time, so it reflects whatever appearPage last
                // wrote.
                return new string[] {"Good Qualities",lbltext.Text + ".","Drawbacks", lbltextdraw.Text};
            }
        }
        #endregion
        public pgGoodqualities ()
		{
			InitializeComponent ();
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
            string result = "";
            try
            {
                // A missing key throws, which routes to the catch that builds the prediction
                // before reading it again.
                result = Application.Current.Properties["Prediction"].ToString();
            }
            catch (Exception)
            {
                Gen_Classes.clsNumerology.getnumPRedictionres();
                result = Application.Current.Properties["Prediction"].ToString();
            }
            try
            {
                lblh1.Text = Gen_Classes.clsLanguage.getLanguageString("Good Qualities");
                lblh2.Text = Gen_Classes.clsLanguage.getLanguageString("Drawbacks");
                // The labels are cleared first so that a repeated call does not append to earlier
                // text.
                lbltext.Text = lbltextdraw.Text = "";
                var input = (Models.bdshort)Application.Current.Properties["NumerologyInput"];
                var val = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.clsnumprediction>>(result);
                // Entries are chosen by a substring of their id. An id containing both "qg" and
                // "qd" would land in both lists.
                var items = val.Where(x => x.id.Contains("qg")).ToList();
                var items2 = val.Where(x => x.id.Contains("qd")).ToList();
                items.ForEach(x => {
                    lbltext.Text = lbltext.Text + x.prediction+"\n";
                });
                items2.ForEach(x => {
                    lbltextdraw.Text = lbltextdraw.Text + x.prediction+"\n";
                });
            }
            catch (Exception)
            {

            }
        }
    }
}
