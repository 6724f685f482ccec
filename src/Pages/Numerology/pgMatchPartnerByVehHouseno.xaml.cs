/*
 * A Xamarin.Forms page that takes a person's name and birth date, derives a life path number and a
 * birth number, and rates each phone number the user enters against both. The constructor loads
 * the person from application properties, trying "NumerologyInput" first, then the JSON in "bd",
 * then fixed defaults. appear() rebuilds the result list and recomputes both numbers into labels
 * whenever the page shows or the birth data is edited. The comparisons read those label texts, so
 * appear() must have run before a phone number is rated.
 */
using Supremes.Parser;
using System;
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using torsaTro.Models;
using Rg.Plugins.Popup.Extensions;
using System.Linq;
using Newtonsoft.Json;
using RestSharp;
using Xamarin.Essentials;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgMatchPartnerByVehHouseno : ContentPage
    {
        string name, dd, mm, yy;
        /// <summary>
        /// Bound as the list's source; appear() replaces it, so rows added earlier are dropped.
        /// </summary>
        ObservableCollection<clsresult> obbyPhoneno = new ObservableCollection<clsresult>();
        public pgMatchPartnerByVehHouseno()
        {
            InitializeComponent();
            this.BindingContext = this;
            // Fills the static heading labels from clsLanguage before the person's data is shown.
            loaddata();
            lblth.Text = clsLanguage.getLanguageString("Phone") + " " + clsLanguage.getLanguageString("Compatibility");
            string dob = "";
            if (clsGen.CheckPropertiesContains("NumerologyInput"))
            {
                var da = (bdshort)Application.Current.Properties["NumerologyInput"];
                name = da.Name;
                dob = da.Date + "/" + da.Month + "/" + da.Year;
                dd = da.Date;
                mm = da.Month;
                yy = da.Year;


            }
            else if (clsGen.CheckPropertiesContains("bd"))
            {
                torsatro bD = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["bd"].ToString());
                name = bD.Name;
                dob = bD.Date + "/" + bD.Month + "/" + bD.Year;
                dd = bD.Date;
                mm = bD.Month;
                yy = bD.Year;

            }

            else
            {
                // Fallback person used when neither stored property exists.
                name = "Jane Doe";
                dob = "01/01/2000";
                dd = "01";
                mm = "01";
                yy = "2000";
            }
            lblName.Text = name;
            lblDOB.Text = dob;

        }
        void loaddata()
        {
            lblhname.Text = clsLanguage.getLanguageString("Name");
            lblhdob.Text = clsLanguage.getLanguageString("DOB");
            lblhbno.Text = clsLanguage.getLanguageString("Birth No");
            lblhlpno.Text = clsLanguage.getLanguageString("Life Path No");
            lblhphn.Text = clsLanguage.getLanguageString("Phone") + ":";
            lblh.Text = clsLanguage.getLanguageString("Phone Compatibility");
            lblhnumber.Text = clsLanguage.getLanguageString("Number") + "#";
            lblhvibe.Text = clsLanguage.getLanguageString("Vibe") + "#";
            lblhlife.Text = clsLanguage.getLanguageString("Life") + "#";
            lblhbirth.Text = clsLanguage.getLanguageString("Birth") + "#";
            lblhCompt.Text = "✔️ : " + clsLanguage.getLanguageString("Compatible");
            lblhunhcomp.Text = "❌: " + clsLanguage.getLanguageString("Uncompatible");
            lblhnuteral.Text = "N: " + clsLanguage.getLanguageString("Neutral");
        }
        protected override void OnAppearing()
        {
            appear();

        }
        void appear()
        {
            // A fresh collection must be re-bound to ItemsSource, because the list still holds the
            // old instance.
            obbyPhoneno = new ObservableCollection<clsresult>();
            listViewmbyPhone.ItemsSource = obbyPhoneno;
            // The parts are joined as text before totalling, e.g. "01" + "01" + "2000" gives
            // "01012000".
            lblLifepathno.Text = clsNumerology.calNumberTotal(dd + mm + yy).ToString();
            lblBNo.Text = clsNumerology.calNumberTotal(dd).ToString();
        }
        string[] getCompatibleRes(int no)
        {

            string[] res = new string[2];
            // Each entry is the phone total followed by a mark, e.g. "5 ✔️". Index 0 is against
            // the life path number and index 1 against the birth number.
            res[0] = no.ToString() + " " + checkDOBres(no, lblLifepathno.Text);
            res[1] = no.ToString() + " " + checkDOBres(no, lblBNo.Text);
            return res;

        }
        string checkDOBres(int no, string matchno)
        {
            // Both lists come back as strings, so the tests below are substring matches on
            // matchno.
            string Friendlynums = clsNumerology.getFriendlyNums(no);
            string unFriendlynums = clsNumerology.getUNFriendlyNums(no);
            // Friendly is tested first, so a number found in both strings counts as compatible.
            if (Friendlynums.Contains(matchno))
            {
                return "✔️";
            }
            if (unFriendlynums.Contains(matchno))
            {
                return "❌";
            }
            else
            {
                return "N";
            }
        }
        void phonenumber_Clicked(object sender, System.EventArgs e)
        {
            string phoneno = entphno.Text;
            int no = clsNumerology.calNumberTotal(phoneno);
            var res = getCompatibleRes(no);
            // Result strings embed the total, so entering the same phone text again matches an
            // existing row and adds nothing.
            if (!obbyPhoneno.Any(x => x.Name == phoneno && x.No == no.ToString() && x.Result == res[0] && x.Result1 == res[1]))
            {
                obbyPhoneno.Add(new clsresult() { Name = phoneno
                , No = no.ToString(), Result = res[0], Result1 = res[1] });
            }
        }
        async void editBd_CLick(object sender, System.EventArgs e)
        {
            // Prefilled with the current values so the user edits rather than retypes them.
            Popups.bdShortInput popup = new Popups.bdShortInput();
            popup.dd = dd;
            popup.mm = mm;
            popup.yy = yy;
            popup.name = name;
            popup.appear = false;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup, true);
            var result = await popup.PopupClosedTask;
            // Only a "save" close copies the edits back. appear() then recomputes the numbers and
            // empties the list, since old ratings no longer apply.
            if (result == "save")
            {
                name = popup.name;
                var dob = popup.DOB;
                lblName.Text = popup.name;
                lblDOB.Text = popup.dd + "/" + popup.mm + "/" + popup.yy;
                dd = popup.dd;
                mm = popup.mm;
                yy = popup.yy;
                appear();


            }
            // Runs whatever the close result was, clearing every popup left on the stack.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
        }
        void imgHome_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
