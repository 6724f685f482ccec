/*
 * A place search page. The opener sets Gender or SavingType before pushing it. On the first
 * appearance it fills the country picker from the cached "countries" preference, or from the atlas
 * service when no cached list is available, and preselects India. Search queries places for the
 * typed text and the chosen country. Tapping a result stores it under the key that matches Gender
 * or SavingType and pops back to the opener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using torsaTro.Service;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    /// <summary>
    /// Finds a place through the atlas service and hands the chosen placeList back to the page
    /// that opened it, in the key that page reads: Gender 0/1 for match making, otherwise by
    /// SavingType (0 birth data, 2 transit place, 3 hora place, 4 other place, 11 bio-data).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class searchplace : ContentPage
    {
        public bool blnPopup = false;
        public int SavingType = 0;
        /// <summary>
        /// -1 means not match making; Gender 0 or 1 takes priority over SavingType.
        /// </summary>
        public int Gender = -1;
        bool appear = false;

        public searchplace()
        {
            InitializeComponent();
            lblheading.Text = clsLanguage.getLanguageString("Search Place");
            lblCountry.Text = clsLanguage.getLanguageString("Country");
            btnSearch.Text = clsLanguage.getLanguageString("Search");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (appear)
                return;
            // Set before the first await, so an appearance that arrives while the country list is
            // still loading does not start a second load.
            appear = true;
            // The country list is cached by the home page under "countries"; it is fetched here
            // when the cache is missing.
            List<countryList> countries = null;
            if (Preferences.ContainsKey("countries"))
                countries = JsonConvert.DeserializeObject<List<countryList>>(Preferences.Get("countries", ""));
            // Also covers a cached value that deserializes to null: the list is then fetched and
            // the cache rewritten.
            if (countries == null)
            {
                countries = await ApiService.getCountryList();
                if (countries != null)
                    Preferences.Set("countries", JsonConvert.SerializeObject(countries));
            }
            if (countries != null)
            {
                pkrCountry.ItemsSource = countries.Select(x => x.Country).ToList();
                // Matches "India" case-insensitively; if the list lacks it, no country is
                // selected.
                pkrCountry.SelectedItem = countries.Select(x => x.Country).FirstOrDefault(x => string.Equals(x, "India", StringComparison.OrdinalIgnoreCase));
            }
        }

        private async void btnSearch_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(entPlace.Text))
            {
                await DisplayAlert(clsGen.appname, "Enter Place", "Ok");
                return;
            }
            // With no country selected, the search is sent with an empty country.
            string country = pkrCountry.SelectedItem == null ? "" : pkrCountry.SelectedItem.ToString();
            activity.IsVisible = activity.IsRunning = true;
            lblMessage.IsVisible = false;
            // The typed place is trimmed before the search; blank or whitespace-only input was
            // already rejected above.
            List<placeList> places = await ApiService.getPlaceList(entPlace.Text.Trim(), country);
            activity.IsVisible = activity.IsRunning = false;
            // Assigned even when null, so old results are cleared and only the not-found message
            // remains.
            lstPlaces.ItemsSource = places;
            if (places == null || places.Count == 0)
            {
                lblMessage.Text = clsLanguage.getLanguageString("Place Not Found");
                lblMessage.IsVisible = true;
            }
        }

        private async void lstPlaces_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            placeList place = e.Item as placeList;
            if (place == null)
                return;
            // The chain is checked top-down. For example, Gender 1 stores to "spFemale" whatever
            // SavingType holds. A SavingType outside 0, 2, 3, 4 and 11 stores nothing, but the
            // page still closes.
            if (Gender == 0)
                Application.Current.Properties["spMale"] = place;
            else if (Gender == 1)
                Application.Current.Properties["spFemale"] = place;
            else if (SavingType == 0)
                Application.Current.Properties["selectedPlace"] = place;
            else if (SavingType == 2)
            {
                // clsGen.getTransitPlace reads the preference; PopupBD reads the property.
                Application.Current.Properties["CurrentTransitPlace"] = place;
                // Stored as JSON so the transit place outlasts the current run of the app.
                Preferences.Set("CurrentTransitPlace", JsonConvert.SerializeObject(place));
            }
            else if (SavingType == 3)
                Application.Current.Properties["HoraPlace"] = place;
            else if (SavingType == 4)
                Application.Current.Properties["OtherPlace"] = place;
            else if (SavingType == 11)
                Application.Current.Properties["AstroPlace"] = place;
            // Pops after storing, so the opener reads the chosen place from its key when it
            // reappears.
            await Navigation.PopAsync();
        }
    }
}
