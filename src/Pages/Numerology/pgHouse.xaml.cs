/*
 * Shows how house numbers suit a person's birth data. The constructor loads a name and date from
 * stored application properties or sample values, and appear derives the life path and birth
 * numbers into labels. Each house number entered is reduced by clsNumerology, rated against both
 * label values through friendly and unfriendly number lists, and added as a row to the bound
 * collection. Editing the birth data through a popup updates the fields and reruns appear, which
 * also empties the list.
 */
using torsaTro.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using static torsaTro.Gen_Classes.clsLanguage;
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Newtonsoft.Json;
using torsaTro.Popups;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgHouse : ContentPage
    {
        /// <summary>
        /// Current birth data; editBd_CLick replaces these, and appear reads dd, mm and yy.
        /// </summary>
        string name;
        string dd;
        string mm;
        string yy;
        /// <summary>
        /// Rows shown in the list view; appear swaps in a new instance, so ItemsSource must be
        /// reassigned each time.
        /// </summary>
        private ObservableCollection<torsaTro.Gen_Classes.clsresult> obbyHouseNo = new ObservableCollection<torsaTro.Gen_Classes.clsresult>();

        torsaTro.Models.bdshort numero = new torsaTro.Models.bdshort();
        public pgHouse()
        {
            InitializeComponent();
            loadLang();
            lblth.Text = getLanguageString("House Compatibility");

            listViewmbyHouse.ItemsSource = obbyHouseNo;
            BindingContext = this;
            string tempName = "";
            // Lookup order is a stored bdshort under NumerologyInput, then a JSON torsatro under
            // bd, then fixed sample values.
            if (clsGen.CheckPropertiesContains("NumerologyInput"))
            {
                numero = (torsaTro.Models.bdshort)Application.Current.Properties["NumerologyInput"];
            }
            else if (clsGen.CheckPropertiesContains("bd"))
            {
                torsatro bdd = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["bd"].ToString());
                numero = new Models.bdshort();
                numero.Name = bdd.Name;
                numero.Date = bdd.Date;
                numero.Month = bdd.Month;
                numero.Year = bdd.Year;
            }
            else
            {
                numero.Name = "Sample User";
                numero.Date = "01";
                numero.Month = "01";
                numero.Year = "2000";
            }
            tempName = numero.Name;
            name = tempName;
            dd = numero.Date;
            mm = numero.Month;
            yy = numero.Year;
            lblName.Text = tempName;
            lblDOB.Text = numero.Date + "/" + numero.Month + "/" + numero.Year;
        }
        void loadLang()
        {
            lblhname.Text = getLanguageString("Name");
            lblhdob.Text = getLanguageString("DOB");
            lblhbno.Text = getLanguageString("Birth No");
            lblhlpno.Text = getLanguageString("Life Path No");
            lblh.Text = getLanguageString("House Compatibility");
            lblhhno.Text = getLanguageString("House No");
            lblhhno1.Text = getLanguageString("House No");
            lblhvibe.Text = getLanguageString("Vibe") + "#";
            lblhlife.Text = getLanguageString("Life") + "#";
            lblhbirth.Text = getLanguageString("Birth") + "#";
            lblhCompt.Text = "✔️ : " + getLanguageString("Compatible");
            lblhunhcomp.Text = "❌: " + getLanguageString("Uncompatible");
            lblhnuteral.Text = "N: " + getLanguageString("Neutral");
        }

        protected override void OnAppearing()
        {
            appear();
        }
        void appear()
        {
            obbyHouseNo = new ObservableCollection<torsaTro.Gen_Classes.clsresult>();
            listViewmbyHouse.ItemsSource = obbyHouseNo;
            // The life path number reduces the whole date as one string, so 01/01/2000 is passed
            // as "01012000"; the birth number uses the day alone.
            lblLifepathno.Text = clsNumerology.calNumberTotal(dd + mm + yy).ToString();
            lblBNo.Text = clsNumerology.calNumberTotal(dd).ToString();
        }
        private string[] getCompatibleRes(int no)
        {
            // Index 0 rates the number against the life path label and index 1 against the birth
            // number label, so appear must have filled both labels first.
            string[] res = { no.ToString() + " " + checkDOBres(no, lblLifepathno.Text), no.ToString() + " " + checkDOBres(no, lblBNo.Text) };
            return res;
        }
        private string checkDOBres(int no, string matchno)
        {
            string fno = clsNumerology.getFriendlyNums(no);
            string nofno = clsNumerology.getUNFriendlyNums(no);
            // Both lists are strings searched by substring; the friendly check runs first, so a
            // number found in both counts as compatible, and one found in neither is neutral.
            if (fno.Contains(matchno))
            {
                return "✔️";
            }
            else if (nofno.Contains(matchno))
            {
                return "❌";
            }
            else
            {
                return "N";
            }
        }
        private void houseno_Click(object sender, EventArgs e)
        {
            string houseno = enthouseno.Text;
            int no = clsNumerology.calNumberTotal(houseno);
            string[] res = getCompatibleRes(no);
            // A row is skipped only when all four fields equal those of an existing row, so
            // entering the same house number again adds nothing.
            if (!obbyHouseNo.Any(x => x.Name == houseno && x.No == no.ToString() && x.Result == res[0] && x.Result1 == res[1]))
                obbyHouseNo.Add(new clsresult { Name = houseno, No = no.ToString(), Result = res[0], Result1 = res[1] });
        }
        async private void editBd_CLick(object sender, EventArgs e)
        {
            bdShortInput popup = new bdShortInput() { dd = dd, mm = mm, yy = yy, name = name, appear = false };
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup);
            // Waits until the popup reports how it closed; only "save" applies its values, and all
            // popups are dismissed in either case.
            string data = await popup.PopupClosedTask;
            if (data == "save")
            {
                string tempName = popup.name;
                string tempdob = popup.DOB;
                lblName.Text = popup.name;
                lblDOB.Text = popup.dd + "/" + popup.mm + "/" + popup.yy;
                name = tempName;
                dd = popup.dd;
                mm = popup.mm;
                yy = popup.yy;
                // Rerunning appear recomputes both numbers from the new date and empties the house
                // list, whose ratings were made against the old numbers.
                appear();
            }
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
        }
        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
        private void eraser1_Click(object sender, EventArgs e)
        {
            // Clears rows in place, so the list view stays bound to the same collection.
            obbyHouseNo.Clear();
        }
    }
}
