/*
 * Lets the user pick one male and one female name-based entry and fetches a match result for the
 * pair. The constructor splits clsPredictions.lstNakByNames by gender into two lists, replacing
 * the 1-based nakshatra and rashi numbers with display names. The text boxes filter those lists by
 * prefix. Picking an item maps the names back to numbers in person1 or person2. The button posts
 * those numbers to the API on a background thread and opens tabpageMatchbyname with the decoded
 * dictionary.
 */
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgMatchbyNak : ContentPage
    {
        /// <summary>
        /// Only rashino and nakshatrano are filled here, by the selection handlers, and GetResult
        /// sends them as they stand.
        /// </summary>
        nakbyname person1 = new nakbyname();
        nakbyname person2 = new nakbyname();
        ObservableCollection<nakbyname> obMalename = new ObservableCollection<nakbyname>();
        ObservableCollection<nakbyname> obFemalename = new ObservableCollection<nakbyname>();
        string[] nakname, rashinames;
        public pgMatchbyNak()
        {
            // The name arrays must be loaded before the lists are built, since both the display
            // mapping and the reverse lookup on selection index into them.
            nakname = clsAstroCalc.getNakNames();
            rashinames = clsAstroCalc.getRashiNames();
            InitializeComponent();
            // Each number becomes a name at index number minus one, e.g. nakshatrano "3" shows
            // nakname[2]. A non-numeric value or one outside the array's range throws here. The
            // JSON round trip turns the List into an ObservableCollection.
            obMalename = JsonConvert.DeserializeObject<ObservableCollection<nakbyname>>(JsonConvert.SerializeObject((clsPredictions.lstNakByNames.Where(x => x.gender == "m").Select(x => new nakbyname
            { ID = x.ID, engcharacter = x.engcharacter, nakshatrano = nakname[Convert.ToInt32(x.nakshatrano) - 1], rashino = rashinames[Convert.ToInt32(x.rashino) - 1] }).ToList())));
            obFemalename = JsonConvert.DeserializeObject<ObservableCollection<nakbyname>>(JsonConvert.SerializeObject((clsPredictions.lstNakByNames.Where(x => x.gender == "f").Select(x => new nakbyname
            { ID = x.ID, engcharacter = x.engcharacter, nakshatrano = nakname[Convert.ToInt32(x.nakshatrano) - 1], rashino = rashinames[Convert.ToInt32(x.rashino) - 1] }).ToList())));
            listViewm.ItemsSource = obMalename;
            listViewf.ItemsSource = obFemalename;
            clsGen.CurrentPage = "pgMatchbyNak";
        }
        /// <summary>
        /// Contains no await, so it runs synchronously and returns a completed task.
        /// </summary>
        async Task startindicator()
        {
            activity.IsRunning = true;
            activity.IsEnabled = true;
            activity.IsVisible = true;
        }
        void stopindicator()
        {
            activity.IsEnabled = false;
            activity.IsVisible = false;
            activity.IsRunning = false;
        }
        void ent1_TextChanged(object sender, TextChangedEventArgs e)
        {
            listViewm.IsVisible = true;
            // The match is a case-insensitive prefix, e.g. "ra" matches "Ravi". The filtered
            // result is a new List, while empty text restores the full collection.
            if (!string.IsNullOrEmpty(ent1.Text))
                listViewm.ItemsSource = obMalename.Where(x => x.engcharacter.ToUpper().StartsWith(ent1.Text.ToUpper())).ToList();
            else
                listViewm.ItemsSource = obMalename;
        }
        void ent2_TextChanged(object sender, TextChangedEventArgs e)
        {
            listViewf.IsVisible = true;
            if (!string.IsNullOrEmpty(ent2.Text))
                listViewf.ItemsSource = obFemalename.Where(x => x.engcharacter.ToUpper().StartsWith(ent2.Text.ToUpper())).ToList();
            else
                listViewf.ItemsSource = obFemalename;
        }

        private void listViewm_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Skips the event raised when the selection changes to null.
            if (listViewm.SelectedItem != null)
            {
                listViewm.IsVisible = false;
                var itm = (nakbyname)((ListView)sender).SelectedItem;
                // Reverses the constructor's mapping. A name at index 2 gives "3", the first match
                // wins for repeated names, and a missing name gives "0".
                person1.rashino = (Array.IndexOf(rashinames, itm.rashino) + 1).ToString();
                person1.nakshatrano = (Array.IndexOf(nakname, itm.nakshatrano) + 1).ToString();
            }
        }
        private void listViewf_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (listViewf.SelectedItem != null)
            {
                listViewf.IsVisible = false;
                var itm = (nakbyname)((ListView)sender).SelectedItem;
                person2.rashino = (Array.IndexOf(rashinames, itm.rashino) + 1).ToString();
                person2.nakshatrano = (Array.IndexOf(nakname, itm.nakshatrano) + 1).ToString();
            }
        }
        void btngetResult_Clicked(object sender, EventArgs e)
        {
            GetResult();
        }
        /// <summary>
        /// Any exception from the request or the parsing is swallowed, leaving resultsuccess false.
        /// </summary>
        async void GetResult()
        {
            Dictionary<string, string> dictres = null;
            bool resultsuccess = false;
            try
            {
                await startindicator();
                // The blocking HTTP call runs off the UI thread, while the spinner stays visible
                // until finally.
                await Task.Run(() =>
                {
                    // The query carries both rashi numbers, both nakshatra numbers and the
                    // selected language index.
                    var respmatch = clsApi.PostApijson("match/getMatchbyName?rashino1=" + person1.rashino + "&rashino2=" + person2.rashino
                        + "&nakno1=" + person1.nakshatrano + "&nakno2=" + person2.nakshatrano +"&lang="+clsGen.getselectLangIndex().ToString(),"","http://api.example/");
                    bool chk = respmatch.Contains("Nakres");
                    dictres = JsonConvert.DeserializeObject<Dictionary<string, string>>(respmatch);
                    resultsuccess = true;
                });
            }
            catch (Exception)
            {
            }
            finally
            {
                // Navigation happens only after a successful request and a non-null dictionary.
                // Otherwise the page just hides the spinner.
                if(resultsuccess && dictres!=null)
                Navigation.PushAsync(new Pages.tabpageMatchbyname(dictres));
                stopindicator();
            }
        }
    }
}
