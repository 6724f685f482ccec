/*
 * Shows the chart style, ayanamsa, true Rahu/Ketu and outer-planet options, fills the controls
 * from the static clsAppSettings values, and saves each change as soon as the user makes it. The
 * constructor sets every control before it sets loaded, so handlers fired while the controls are
 * filled still copy the values into clsAppSettings but do not save. After that, each handler
 * updates one value and then calls saveSettings.
 */
using System;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    /// <summary>
    /// App settings kept in clsAppSettings (chart style, ayanamsa, true Rahu/Ketu, outer planets).
    /// Each change is saved at once under Preferences "AppSettings", as App.OnSleep saves them.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class settings : ContentPage
    {
        /// <summary>
        /// Stays false until the constructor has filled every control, and saveSettings returns
        /// without writing while it is false.
        /// </summary>
        bool loaded = false;
        /// <summary>
        /// Picker position i selects arrAyan[i], and IndexOf maps a stored value back to its
        /// position. For example, position 2 is ayanKP, so the picker's item order and this array
        /// must stay aligned.
        /// </summary>
        Ayanamsa[] arrAyan = new Ayanamsa[] { Ayanamsa.ayanNCLahari, Ayanamsa.ayanSriSanatan, Ayanamsa.ayanKP, Ayanamsa.ayanKP2,
            Ayanamsa.ayanBVRaman, Ayanamsa.ayanManu, Ayanamsa.ayanSayan, Ayanamsa.ayanSPS };

        public settings()
        {
            InitializeComponent();
            clsGen.CurrentPage = "settings";
            Title = clsLanguage.getLanguageString("Settings");
            lblchartstyle.Text = clsLanguage.getLanguageString("Chart Style");
            lblAyanamsa.Text = clsLanguage.getLanguageString("Ayanamasa");
            lblRahuKetu.Text = clsLanguage.getLanguageString("True Rahu/Ketu");
            lblUraNepPlu.Text = clsLanguage.getLanguageString("Show Uranus, Neptune, Pluto");
            // The picker index is the chartstyle enum's integer value, so the order of the enum
            // and the order of the picker items go together.
            pkrChartStyle.SelectedIndex = (int)clsAppSettings.ChartStyle;
            // If the stored ayanamsa is not in arrAyan, IndexOf returns -1 and the picker shows no
            // selection.
            pkrAyan.SelectedIndex = Array.IndexOf(arrAyan, clsAppSettings.Ayanamsha);
            cbRahuKetu.IsChecked = clsAppSettings.rahuketu;
            cbUraNepPlu.IsChecked = clsAppSettings.ShowUraNepPlu;
            loaded = true;
        }

        private void saveSettings()
        {
            if (!loaded)
                return;
            // Writes a JSON-serialized new clsAppSettings under the key "AppSettings".
            Preferences.Set("AppSettings", JsonConvert.SerializeObject(new clsAppSettings()));
        }

        private void pkrChartStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 (no selection) leaves the stored style unchanged, but the settings
            // are still saved.
            if (pkrChartStyle.SelectedIndex >= 0)
                clsAppSettings.ChartStyle = (chartstyle)pkrChartStyle.SelectedIndex;
            saveSettings();
        }

        private void pkrAyan_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pkrAyan.SelectedIndex >= 0)
                clsAppSettings.Ayanamsha = arrAyan[pkrAyan.SelectedIndex];
            saveSettings();
        }

        private void cbRahuKetu_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            clsAppSettings.rahuketu = cbRahuKetu.IsChecked;
            saveSettings();
        }

        private void cbUraNepPlu_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            clsAppSettings.ShowUraNepPlu = cbUraNepPlu.IsChecked;
            saveSettings();
        }
    }
}
