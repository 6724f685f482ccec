/*
 * Shows a name-based numerology prediction the first time the page appears. A loading overlay is
 * shown while the stored numerology input is read from application properties, its name is
 * displayed, and the input is posted as JSON to a web service. The returned strings are then
 * listed with bullets.
 */
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgNamePred : ContentPage
    {
        public string[] text;

        /// <summary>
        /// Makes the fetch run once per page instance, so returning to the page does not request it
        /// again.
        /// </summary>
        public bool appear = false;

        public pgNamePred()
        {
            InitializeComponent();
        }

        async protected override void OnAppearing()
        {
            if (!appear)
            {
                appearPage();
                appear = true;
            }
        }

        async public void appearPage()
        {
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");

            // The short delay lets the overlay render before getresult runs its work
            // synchronously.
            await Task.Delay(100);
            getresult();

            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }

        private void getresult()
        {
            //NAME BEGIN
            Models.bdshort bd = (Models.bdshort)App.Current.Properties["NumerologyInput"];

            lblHeading.Text = bd.Name;

            // Name must be non-empty, or indexing the first character throws.
            lblAlpha.Text = bd.Name[0].ToString();


            //NAME ENDS

            var jsonInput = JsonConvert.SerializeObject(bd);

            // The whole input object is the request body; the query carries the selected language
            // index.
            var respond = clsApi.webResponsePost(jsonInput, "http://astro.numerology.example/numero/NamePred?lang=" + clsGen.getselectLangIndex().ToString());

            try
            {
                // If the response is not a JSON string array, the exception is swallowed, so the
                // labels and text keep their earlier values.
                string[] res = JsonConvert.DeserializeObject<string[]>(respond);

                text = res;

                // For example, ["A","B"] becomes "⬤ A" and "⬤ B" on two lines.
                lblPredc.Text = "⬤ " + string.Join("\n⬤ ", res);

            }
            catch (Exception)
            {
            }

        }

    }
}
