/*
 * Shows planet-wise effects and remedies for the current birth record, fetched as JSON from a web
 * API. OnAppearing checks the shared connection flag, shows a loading overlay and runs setData on
 * the main thread. setData posts the record through getResult and writes each returned list into
 * numbered labels. The appear flag is set only after setData finishes, so later appearances do not
 * fetch again. The text property reads those labels back as one string array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgGrahPhal : ContentPage
    {
        /// <summary>
        /// Stays false if setData throws, so the next appearance tries the fetch again.
        /// </summary>
        public bool appear;
        public pgGrahPhal()
        {
            InitializeComponent();
            clsGen.CurrentPage = "pgGrahPhal";
        }
        /// <summary>
        /// With no connection it shows an alert and returns without the overlay, leaving appear
        /// unchanged.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                if (!clsGen.NetConnected)
                {
                    DisplayAlert("Kundli Chakra 2021", "Internet Required", "Ok");
                    return;
                }
                if (!appear)
                {
                    DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
                    // Labels may only be changed on the main thread, so setData is sent back to
                    // it, and awaiting keeps the overlay up until it ends.
                    await Task.Run(() =>
                    {
                        return Device.InvokeOnMainThreadAsync(() =>
                        {
                            setData();
                        });
                    });
                    DependencyService.Get<IActivityIndicator>().HideLoadingPage();
                }
            }
            catch (Exception ex)
            {
                // A missing key or failed parse inside setData lands here, and hiding the overlay
                // keeps the page from staying blocked.
                DependencyService.Get<IActivityIndicator>().HideLoadingPage();
            }
        }
        public void setData()
        {
            var p = AstroClasses.clsAstroCalc.getPlanetNamesFull();
            torsatro data = clsGen.getCurrnettorsatro();
            Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(getResult(data));
           
            // Fills rows 1 to 11. For i = 3 it reads keys "3-Grahphal" and "3-Upaay" and writes
            // lblpl3, lbl1Grhph3 and lblRemedy3.
            for(int i = 1; i < 12; i++)
            {
                var gravhphal = JsonConvert.DeserializeObject<List<string>>(dic[i+"-Grahphal"]);
                var upaay = JsonConvert.DeserializeObject<List<string>>(dic[i + "-Upaay"]);
                ((Label)this.FindByName("lblpl"+i)).Text = p[i];
                // Text is replaced, not appended, so a run for new birth data does not keep or
                // double the earlier effects.
                if (gravhphal.Any(x => !string.IsNullOrEmpty(x)))
                {
                    ((Label)this.FindByName("lbl1Grhph" + i)).Text = string.Join("\n", gravhphal);
                }
                // When every entry is empty, the label keeps its earlier text. Joining with "\n-"
                // puts a dash before each remedy after the first.
                if (upaay.Any(x => !string.IsNullOrEmpty(x)))
                {
                    ((Label)this.FindByName("lblRemedy" + i)).Text = string.Join("\n-", upaay);
                }
            }
            appear = true;
        }
        private string getResult(torsatro bd)
        {
            string request = JsonConvert.SerializeObject(bd);
            // The selected language index goes in the query string, so the reply text follows the
            // user's language choice.
            return clsApi.PostApijson("Common/getGrahPhal?lang="+clsGen.getselectLangIndex().ToString(), request, "https://api.chartservice.example/");
        }

        /// <summary>
        /// Holds 22 entries, effect then remedy for each row. A null label text becomes just "."
        /// because C# string concatenation treats null as empty.
        /// </summary>
        public string[] text => new string[] { lbl1Grhph1.Text+".", lblRemedy1.Text + ".",
                                                lbl1Grhph2.Text + ".", lblRemedy2.Text + ".",
                                                lbl1Grhph3.Text + ".", lblRemedy3.Text + ".",
                                                lbl1Grhph4.Text + ".", lblRemedy4.Text + ".",
                                                lbl1Grhph5.Text + ".", lblRemedy5.Text + ".",
                                                lbl1Grhph6.Text + ".", lblRemedy6.Text + ".",
                                                lbl1Grhph7.Text + ".", lblRemedy7.Text + ".",
                                                lbl1Grhph8.Text + ".", lblRemedy8.Text + ".",
                                                lbl1Grhph9.Text + ".", lblRemedy9.Text + ".",
                                                lbl1Grhph10.Text + ".", lblRemedy10.Text + ".",
                                                lbl1Grhph11.Text + ".",lblRemedy11.Text + ".",};
        

        /// <summary>
        /// Pushes the question page onto the main page's navigation stack.
        /// </summary>
        async void btnAsknow_Clicked(System.Object sender, System.EventArgs e)
        {
           await Application.Current.MainPage.Navigation.PushAsync(new AskQuestions());
          
        }
    }
}
