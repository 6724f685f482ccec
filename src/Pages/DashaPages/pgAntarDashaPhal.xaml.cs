/*
 * Shows antar dasha predictions as one framed card per period. On first appearance it either uses
 * the JSON reply already cached under the "DashaPhalResult" application property, or posts the
 * current birth data to the prediction API on a background thread and caches the reply. In both
 * cases setData then builds the cards. The reply is a dictionary of JSON strings: this page reads
 * its "AntarDashaPhal" entry, while pgPAntarDashaPhal reads "PantarDashaPhal" from the same cached
 * reply, so one fetch serves both pages. The text of every card is also collected in alltext.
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
namespace torsaTro.Pages.DashaPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgAntarDashaPhal : ContentPage
    {
        /// <summary>
        /// Captured when the page is built; only its year is used, in the request query.
        /// </summary>
        DateTime now = DateTime.Now;
        public bool appear = false;
        string[] plnames;
        string[] plnameeng;
        /// <summary>
        /// Filled by setData with three strings per card, in card order: heading, influence
        /// sentence and prediction text.
        /// </summary>
        public List<string> alltext;
        public pgAntarDashaPhal()
        {
            InitializeComponent();
            plnames = AstroClasses.clsAstroCalc.getPlanetNamesFull();
            plnameeng = AstroClasses.clsAstroCalc.planetLongEng;
        }
        protected override async void OnAppearing()
        {
            if (!appear)
            {
                // getDashaResult is async void and not awaited, so appear becomes true while the
                // fetch is still running.
                if (!clsGen.CheckPropertiesContains("DashaPhalResult"))
                {
                    getDashaResult();
                }
                else
                {

                    await Task.Delay(50);
                    DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
                    setData();
                    DependencyService.Get<IActivityIndicator>().HideLoadingPage();
                }
                appear = true;
            }
        }
        public void setData()
        {


            alltext = new List<string>();

            mainstack.Children.Clear();
            // Two-step parse: the property holds a JSON object whose values are strings, and the
            // AntarDashaPhal value is itself a JSON list of clsDashaPhal. A missing key throws
            // here, and on the cached path nothing catches it.
            List<clsDashaPhal> ls = JsonConvert.DeserializeObject<List<clsDashaPhal>>(JsonConvert.DeserializeObject<Dictionary<string, string>>(Application.Current.Properties["DashaPhalResult"].ToString())["AntarDashaPhal"]);
            foreach (clsDashaPhal cls in ls)
            {
                Frame frame = new Frame() { CornerRadius = 10 };
                frame.Margin = new Thickness(10);
                frame.Padding = new Thickness(10);
                StackLayout stk = new StackLayout();
                // plnum holds hyphen-separated planet indexes; with "2-5" the heading becomes
                // plnames[2]-plnames[5], followed by the start and end dates in dd-MMM-yyyy form.
                string[] dsplnums = cls.plnum.Split('-');
                string dasha = string.Join("-", dsplnums.ToList().Select(x => plnames[Convert.ToInt32(x)])) + " (" + cls.startdate.ToString("dd-MMM-yyyy") + " to " + cls.enddate.ToString("dd-MMM-yyyy") + ")";
                Label lblLine = new Label() { Text = dasha, TextColor = clsGen.headingColor, FontSize = 16, TextDecorations = TextDecorations.Underline, HorizontalTextAlignment = TextAlignment.Center };
                stk.Children.Add(lblLine);
                // Only the last index names the planet in this sentence. It is taken from the
                // English names, and the whole sentence then goes through
                // clsLanguage.getLanguageString; for "2-5" that is plnameeng[5].
                string line2 =clsLanguage.getLanguageString( "You will be under influence of " + plnameeng[Convert.ToInt32(dsplnums[dsplnums.Count() - 1])] + " Antar Dasha during this period");
                stk.Children.Add(new Label() { Text = line2 });
                Label lblhouse = new Label() { Text = cls.text };
                stk.Children.Add(lblhouse);
                frame.Content = stk;
                mainstack.Children.Add(frame);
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
                // The network call runs off the UI thread, and the reply is cached before setData
                // reads it.
                await Task.Run(() =>
                {
                    string slocationdata = JsonConvert.SerializeObject(clsAstroCalc.currentBirthdta);
                    // The request carries the year and the selected language index in its query,
                    // with the birth data as the JSON body.
                    string x = clsApi.PostApijson("Pred/getDashaPhal?year=" + now.Year.ToString()+"&lang="+clsGen.getselectLangIndex(), slocationdata, "https://prediction.example/");
                    Application.Current.Properties["DashaPhalResult"] = x;


                });
                // Runs after the await, so a failed post and a parse error in setData both reach
                // the catch below.
                setData();

            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);

            }
            finally
            {
                // Hides the indicator whether or not the fetch and the build succeeded.
                DependencyService.Get<IActivityIndicator>().HideLoadingPage();
            }
        }

    }


    /// <summary>
    /// JSON model for one prediction entry; setData reads plnum, text, startdate and enddate.
    /// </summary>
    public class clsDashaPhal
    {
        public int id { get; set; }
        public string plnum { get; set; }
        public int house { get; set; }
        public string text { get; set; }
        public DateTime startdate { get; set; }
        public DateTime enddate { get; set; }
    }
}
