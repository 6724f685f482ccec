/*
 * Fetches a per-planet forecast from a web API and shows it in nine planet labels and nine
 * forecast labels. OnAppearing checks connectivity and shows a loading page. It runs getResult on
 * a background thread, then fills the labels through setData on the UI thread. setData sets
 * appear, so later appearances skip the fetch.
 */
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Predictions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgRashiPhal : ContentPage
    {
        public bool appear = false;

        public string[] text
        {
            get
            {
                // Always returns nine strings, one per forecast label, each with a full stop
                // added, so an empty label gives ".".
                return new[] { lbl1Rasph1.Text + ".", lbl1Rasph2.Text + ".", lbl1Rasph3.Text + ".", lbl1Rasph4.Text + ".", lbl1Rasph5.Text + ".", lbl1Rasph6.Text + ".", lbl1Rasph7.Text + ".", lbl1Rasph8.Text + ".", lbl1Rasph9.Text + "." };
            }
        }

        public pgRashiPhal()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(pgRashiPhal);
        }

        protected override async void OnAppearing()
        {
            {
                try
                {
                    // The alert is shown and nothing is fetched; appear stays false, so the next
                    // appearance tries again.
                    if (!clsGen.NetConnected)
                    {
                        DisplayAlert("Kundli Chakra 2021", "Internet Required to Continue", "Ok");
                        return;
                    }

                    if (!appear)
                    {
                        DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");

                        // The network call runs in the background; setData touches labels, so it runs on the main thread.
                        string json = await Task.Run(() => getResult());
                        setData(json);

                        DependencyService.Get<IActivityIndicator>().HideLoadingPage();
                    }
                }
                catch (Exception)
                {
                    // A failed fetch or parse only hides the loading page; labels keep their old
                    // text and appear stays false.
                    DependencyService.Get<IActivityIndicator>().HideLoadingPage();
                }
            }
        }

        public void setData()
        {
            // Fetches and fills on the caller's thread, so that thread waits for the network call.
            setData(getResult());
        }

        private void setData(string json)
        {
            string[] names = clsAstroCalc.getPlanetNamesFull();
            string[] rashiNames = clsAstroCalc.getRashiNames(false);

            // Each value is itself a JSON string array; only the first nine entries, in
            // enumeration order, fill labels 1 to 9.
            Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);

            int i = 1;
            foreach (KeyValuePair<string, string> ds in dic)
            {
                if (i > 9)
                {
                    break;
                }

                // The rashi index is the number after the first underscore, so a key like a_4
                // gives r = 4.
                int r = Convert.ToInt32(ds.Key.Split('_')[1]);

                (this.FindByName<Label>("lblpl" + i.ToString())).Text = names[i] + " (" + rashiNames[r] + ")";

                // An all-empty list leaves that label's earlier text in place.
                List<string> ss = JsonConvert.DeserializeObject<List<string>>(ds.Value);

                // Replaced, not appended, so a second call (PredictionCarosl.setPage) shows the
                // new chart's forecast once.
                if (ss.Any(x => !string.IsNullOrEmpty(x)))
                {

                    (this.FindByName<Label>("lbl1Rasph" + i.ToString())).Text = string.Join("\n", ss);
                }

                i = i + 1;
            }

            appear = true;
        }

        private string getResult()
        {
            // The current chart data is posted as JSON, with the language index in the query
            // string.
            var dataToSend = JsonConvert.SerializeObject(clsAstroCalc.pp);

            return clsApi.PostApijson("Pred/getRashiPhal?lang=" + clsGen.getselectLangIndex(), dataToSend, "http://api.vendor.example/");

        }
    }
}
