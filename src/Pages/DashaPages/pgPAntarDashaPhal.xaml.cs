/*
 * Shows pratyantar dasha predictions as framed cards, following the same flow as pgAntarDashaPhal.
 * When the "DashaPhalResult" application property is absent, it posts the current birth data and
 * year to the prediction API on a background thread, caches the reply and builds. Otherwise it
 * builds from the cache between startindicator and stopindicator. setData reads the
 * "PantarDashaPhal" entry of the cached reply and reuses the clsDashaPhal model, so a reply
 * fetched by either page serves both.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using torsaTro.Gen_Classes;
using torsaTro.AstroClasses;
using torsaTro.Interfaces;
using static torsaTro.Gen_Classes.clsGen;
using torsaTro.Pages.DashaPages;
using Plugin.Media;

namespace torsaTro.Pages.DashaPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgPAntarDashaPhal : ContentPage
    {
          /// <summary>
          /// Set at construction; only its year is used, in the request query.
          /// </summary>
          DateTime now = DateTime.Now;
        /// <summary>
        /// Stays true after the first build, so later appearances keep the existing cards.
        /// </summary>
        public bool appear = false;
        string[] plnames;
        string[] plnameeng;
        public List<string> alltext;
        public pgPAntarDashaPhal()
        {
            InitializeComponent();
            plnames = AstroClasses.clsAstroCalc.getPlanetNamesFull();
            plnameeng = AstroClasses.clsAstroCalc.planetLongEng;
        }
        protected override async void OnAppearing()
        {
            if (!appear)
            {
                // The fetch path is not awaited, so appear is set before it completes;
                // getDashaResult shows and hides its own indicator.
                if (!CheckPropertiesContains("DashaPhalResult"))
                {
                    getDashaResult();
                }
                else
                {
                    await startindicator();
                    setData();
                    stopindicator();
                };
                appear = true;
            }
        }
        public void setData()
        {


            alltext = new List<string>();

            mainstack.Children.Clear();
            // The PantarDashaPhal value is a JSON string inside the outer dictionary, so it is
            // parsed twice; if the reply lacks that key, the lookup throws.
            List<clsDashaPhal> ls = JsonConvert.DeserializeObject<List<clsDashaPhal>>(JsonConvert.DeserializeObject<Dictionary<string, string>>(Application.Current.Properties["DashaPhalResult"].ToString())["PantarDashaPhal"]);
            foreach (clsDashaPhal cls in ls)
            {
                Frame frame = new Frame() { CornerRadius = 10 };
                frame.Margin = new Thickness(10);
                frame.Padding = new Thickness(10);
                StackLayout stk = new StackLayout();
                // Each hyphen-separated number indexes plnames, so "1-3-6" heads the card with
                // three full names joined by hyphens, then the date range.
                string[] dsplnums = cls.plnum.Split('-');
                string dasha = string.Join("-", dsplnums.ToList().Select(x => plnames[Convert.ToInt32(x)])) + " (" + cls.startdate.ToString("dd-MMM-yyyy") + " to " + cls.enddate.ToString("dd-MMM-yyyy") + ")";
                Label lblLine = new Label() { Text = dasha, TextColor = Gen_Classes.clsGen.headingColor, FontSize = 16, TextDecorations = TextDecorations.Underline, HorizontalTextAlignment = TextAlignment.Center };
                stk.Children.Add(lblLine);
                // The sentence names the last planet in plnum, matching the pratyantar wording,
                // using the English list before translation.
                string line2 = clsLanguage.getLanguageString("You will be under influence of " + plnameeng[Convert.ToInt32(dsplnums[dsplnums.Count() - 1])] + " pratyantar Dasha during this period");
                stk.Children.Add(new Label() { Text = line2 });
                Label lblhouse = new Label() { Text = cls.text };
                stk.Children.Add(lblhouse);
                frame.Content = stk;
                mainstack.Children.Add(frame);
                // alltext mirrors each card as heading, sentence and prediction text.
                alltext.Add(dasha);
                alltext.Add(line2);
                alltext.Add(cls.text);
            }

        }
        async void getDashaResult()
        {
            try
            {
                DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
                // The post runs on a worker thread, and the reply string is stored under
                // DashaPhalResult before setData reads it back.
                await Task.Run(() =>
                {
                    string slocationdata = JsonConvert.SerializeObject(AstroClasses.clsAstroCalc.currentBirthdta);
                    string x = clsApi.PostApijson("Pred/getDashaPhal?year=" + now.Year.ToString() + "&lang=" + clsGen.getselectLangIndex(), slocationdata, "https://prediction.example/");
                    Application.Current.Properties["DashaPhalResult"] = x;

                });
                setData();

            }
            catch (Exception ex)
            {
                // Errors from the post, the cache write or setData are only written to debug
                // output, leaving the page empty or partly built.
                System.Diagnostics.Debug.WriteLine(ex);

            }
            finally
            {
                // Runs on success and failure alike, so the indicator never stays up.
                DependencyService.Get<IActivityIndicator>().HideLoadingPage();
            }
        }
    }
}
