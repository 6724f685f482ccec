/*
 * Edits header and footer settings kept in the app preferences: the page loads a JSON string
 * dictionary saved under "HeaderFooter" into two checkboxes and six entries, and saving writes
 * their values back under the same key and pops the page. The key names must match between loading
 * and saving.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;
using Xamarin.Essentials;

namespace torsaTro_Lordenex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgHeaderFooterStng : ContentPage
    {
        public pgHeaderFooterStng()
        {
            InitializeComponent();
            torsaTro.Gen_Classes.clsGen.CurrentPage = "pgHeaderFooterStng";
        }

        protected override void OnAppearing()
        {
            // With no saved settings the controls keep their XAML defaults.
            if (Preferences.ContainsKey("HeaderFooter"))
            {
                // Every key that btnSave_Clicked writes must be present, because the dictionary
                // indexer throws on a missing key.
                Dictionary<string, string> dct = JsonConvert.DeserializeObject<Dictionary<string, string>>(Preferences.Get("HeaderFooter", ""));
                cbHeader.IsChecked = Convert.ToBoolean(dct["header"]);
                entryHLine1.Text = dct["hLine1"];
                entryHLine2.Text = dct["hLine2"];
                entryHLine3.Text = dct["hLine3"];
                cbFooter.IsChecked = Convert.ToBoolean(dct["footer"]);
                entryFLine1.Text = dct["fLine1"];
                entryFLine2.Text = dct["fLine2"];
                entryFLine3.Text = dct["fLine3"];
            }


            base.OnAppearing();
        }

        private void btnSave_Clicked(object sender, EventArgs e)
        {
            Dictionary<string,string> dct = new Dictionary<string,string>() { };
            string str = "";
            // bool.ToString gives "True" or "False", which Convert.ToBoolean reads back in
            // OnAppearing.
            dct.Add("footer", cbFooter.IsChecked.ToString());
            dct.Add("header", cbHeader.IsChecked.ToString());
            dct.Add("hLine1", entryHLine1.Text);
            dct.Add("hLine2", entryHLine2.Text);
            dct.Add("hLine3", entryHLine3.Text);
            dct.Add("fLine1", entryFLine1.Text);
            dct.Add("fLine2", entryFLine2.Text);
            dct.Add("fLine3", entryFLine3.Text);

            str = JsonConvert.SerializeObject(dct);

            Preferences.Set("HeaderFooter", str);

            // The returned task is not awaited, so the page closes after the preference is already
            // stored.
            Navigation.PopAsync();
        }
    }
}
