/*
 * Shows a page of remedy categories and their topics, and opens a remedy page when a topic is
 * tapped. On the first appearance, loadCategory makes one API call whose JSON reply is a list of
 * two string dictionaries: the first fills the category list and the second fills the topic list.
 * When the selected category changes, getTopics fetches that category's topics and replaces the
 * topic list. Both loaders show a loading overlay before the request and hide it afterwards, even
 * when the request or parsing fails. Page text comes from clsLanguage, and requests pass the
 * selected language index.
 */
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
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
    public partial class RemediesCategory : ContentPage
    {
        public static string DecryptKey;
        public ObservableCollection<KeyValuePair<string, string>> obcategory = new ObservableCollection<KeyValuePair<string, string>>();
        public ObservableCollection<KeyValuePair<string, string>> obTopic = new ObservableCollection<KeyValuePair<string, string>>();
        public static List<CatRem> lstcat = new List<CatRem>();
        public static List<clsTopicRem> lstTopic = new List<clsTopicRem>();
        /// <summary>
        /// Becomes true after the first appearance, so data loads only once and category changes
        /// are ignored until then.
        /// </summary>
        private bool appear;

        public RemediesCategory()
        {
            InitializeComponent();
            this.BindingContext = this;
            clsGen.CurrentPage = "RemediesCategory";
            Title = clsLanguage.getLanguageString("Remedies");
            lblSelectcat.Text = clsLanguage.getLanguageString("Select Category");
            lbltopic.Text = clsLanguage.getLanguageString("Topics");
        }
        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }
        /// <summary>
        /// The short delay yields so the loading page can appear before the API call, which returns
        /// its string directly.
        /// </summary>
        async Task startindicator()
        {
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            await Task.Delay(20);

        }
        void stopindicator()
        {
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            if (!appear)
            {
                try
                {
                    loadCategory();
                }
                catch (Exception ee) { }
                // loadCategory is not awaited and returns at its first await, so this flag is
                // already true when the first category is selected.
                appear = true;
            }
          
        }
        /// <summary>
        /// Keys are ids and values are display text, e.g. the reply [{"3":"Career"},{"10":"Job
        /// change"}] gives the category ("3","Career") and the topic ("10","Job change").
        /// </summary>
        async void loadCategory()
        {
            await startindicator();
            string output = clsApi.PostApijson("remedies/getremCategories?Token=YOUR_API_TOKEN&lang=" + clsGen.getselectLangIndex().ToString(), "", "http://dev.service.example/");
            try
            {
                var dict = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(output);

                var sortedCats = dict[0].Select(x => new KeyValuePair<string, string>(x.Key, x.Value)).ToList();
                obcategory = new ObservableCollection<KeyValuePair<string, string>>(sortedCats);
                obTopic = new ObservableCollection<KeyValuePair<string, string>>(dict[1].Select(x => new KeyValuePair<string, string>(x.Key, x.Value)).ToList());
                lstTopics.ItemsSource = obTopic;
                // Clearing the source first makes the list rebind even if an equal collection was
                // assigned before.
                lstcategory.ItemsSource = null;
                lstcategory.ItemsSource = obcategory;
                // With no categories, indexing throws; the catch below swallows it and the overlay
                // is still hidden.
                lstcategory.SelectedItem = obcategory[0];
            }
            catch (Exception ee) { }
            stopindicator();
        }
        /// <summary>
        /// The reply here is a single dictionary of topic id to text for the given category id, and
        /// it replaces the whole topic list.
        /// </summary>
        async void getTopics(string catid)
        {
            await startindicator();
            try
            {
                string output1 = clsApi.PostApijson("remedies/getTopics?Token=YOUR_API_TOKEN&catid=" + catid + "&lang=" + clsGen.getselectLangIndex().ToString(), "", "http://dev.service.example/");
                var dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(output1);
                obTopic = new ObservableCollection<KeyValuePair<string, string>>(dict.Select(x => new KeyValuePair<string, string>(x.Key, x.Value)).ToList());

                lstTopics.ItemsSource = obTopic;
            }
            catch (Exception ee) { }
            stopindicator();
        }
        private void pkrCategories_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the pair's key, the category id, goes to the server.
            if (lstcategory.SelectedItem != null && appear)
            {
                var value = (KeyValuePair<string, string>)lstcategory.SelectedItem;
                getTopics(value.Key);

              
              
            }
        }

        private void lstTopics_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (lstTopics.SelectedItem!=null)
            {
                var item =(KeyValuePair<string, string>)lstTopics.SelectedItem;

              
                   

                // Passes the topic id, the topic text and the display text of the current
                // category.
                Navigation.PushAsync(new ViewRemedy(item.Key, item.Value,((KeyValuePair<string, string>)lstcategory.SelectedItem).Value));
                // Clearing the selection lets the same topic be tapped again; the null check above
                // skips the event this raises.
                lstTopics.SelectedItem = null;
            }
        }
    }
}
