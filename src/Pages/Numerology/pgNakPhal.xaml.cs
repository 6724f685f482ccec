/*
 * Shows five result texts fetched from a remote numerology endpoint, under localized section
 * headings. When the page appears with a connection, it sets the headings and loads data, but only
 * while `appear` is false. `setData` reads the stored "bd" JSON, falls back to defaults when it is
 * empty, posts it, and fills the five labels. `getText` returns the labels' current texts.
 */
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgNakPhal : ContentPage
    {
        public pgNakPhal()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set true once results are loaded, so later appearances skip the headings and the
        /// request.
        /// </summary>
        public bool appear = false;

        async Task startindicator()
        {
            activity.IsRunning = true;
            activity.IsEnabled = true;
            activity.IsVisible = true;
            // The short delay gives the indicator a chance to render before the work starts.
            await Task.Delay(200);
        }

        void stopindicator()
        {
            activity.IsEnabled = false;
            activity.IsVisible = false;
            activity.IsRunning = false;
        }

        public string[] getText
        {
            get
            {
                // Order matches the response array: index 0 goes to lbl1, and so on up to index 4.
                return new string[5] { lbl1.Text, lbl2.Text, lbl3.Text, lbl4.Text, lbl5.Text };
            }
        }

        protected override void OnAppearing()
        {
            // Without a connection `appear` stays false, so the next appearance tries again.
            if (!clsGen.NetConnected)
            {
                DisplayAlert("Kundli Chakra 2021", "Internet Required", "Ok");
                return;
            }

            if (!appear)
            {
                lblpf.Text = clsLanguage.getLanguageString("Physical Features");
                lblcharacter.Text = clsLanguage.getLanguageString("Character & Events");
                lbleducation.Text = clsLanguage.getLanguageString("Education & Professsion");
                lblfamily.Text = clsLanguage.getLanguageString("Family Life");
                lblhealth.Text = clsLanguage.getLanguageString("Health");
                setData();
            }
        }

        public async void setData()
        {
            startindicator();

            await Task.Run(() =>
            {
                // Label updates must run on the UI thread, so the read, the post and the
                // assignments all happen there.
                Device.BeginInvokeOnMainThread(() =>
                {
                    string ss = Application.Current.Properties["bd"].ToString();
                    if (string.IsNullOrEmpty(ss))
                    {
                        clsGen.setDefaultTorsatro();
                        ss = Application.Current.Properties["bd"].ToString();
                    }
                    // Round-tripping through Models.torsatro means only fields known to that
                    // model are posted.
                    var bd = JsonConvert.DeserializeObject<Models.torsatro>(ss);
                    getResult(JsonConvert.SerializeObject(bd));
                    appear = true;
                });
            });
            stopindicator();
        }

        void getResult(string postdta)
        {
            try
            {
                // Any failure is swallowed, whether from the network, the JSON or an array shorter
                // than five. A three-item array, for example, fills lbl1 to lbl3 and leaves the
                // other labels unchanged.
                var output = JsonConvert.DeserializeObject<string[]>(clsApi.PostApijson(@"numero/getNakphal?lang=" + clsGen.getselectLangIndex(), postdta, "http://astro.example/"));
                lbl1.Text = output[0];
                lbl2.Text = output[1];
                lbl3.Text = output[2];
                lbl4.Text = output[3];
                lbl5.Text = output[4];
            }
            catch (Exception)
            {
            }
        }
    }
}
