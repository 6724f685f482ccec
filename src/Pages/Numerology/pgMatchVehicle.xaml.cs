/*
 * Code-behind for a vehicle-number numerology page. The constructor loads a name and birth date,
 * shows them, and works out the life path and birth numbers. Each entered vehicle number is
 * reduced with clsNumerology, rated against those two numbers, and added as a row to a bound list.
 * Editing the birth details through a popup updates the name, dd, mm and yy fields, then calls
 * appear, which rebuilds the list and recomputes both numbers.
 */
using torsaTro.Gen_Classes;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgMatchVehicle : ContentPage
    {
        /// <summary>
        /// Rows shown in the list view; appear replaces this instance, so handlers must always use
        /// the field and not a saved reference.
        /// </summary>
        ObservableCollection<clsresult> obbycarNo = new ObservableCollection<clsresult>();
        Models.bdshort numero = new Models.bdshort();
        /// <summary>
        /// Working copy of the birth details; edits from the popup land here, while numero is only
        /// read in the constructor.
        /// </summary>
        String name, dd, mm, yy;
        public pgMatchVehicle()
        {
            InitializeComponent();
            BindingContext = this;

            loadlang();

            //Page Load

            if (clsGen.CheckPropertiesContains("NumerologyInput"))
            {
                // Source priority: a stored input object first, then JSON saved under "bd", then
                // fixed defaults.
                numero = (Models.bdshort)Application.Current.Properties["NumerologyInput"];

            }
            else if (clsGen.CheckPropertiesContains("bd"))
            {
                Models.torsatro bd = Newtonsoft.Json.JsonConvert.DeserializeObject<Models.torsatro>(Application.Current.Properties["bd"].ToString());
                numero.Name = bd.Name;
                numero.Date = bd.Date;
                numero.Month = bd.Month;
                numero.Year = bd.Year;
            }
            else
            {
                numero.Name = "Asha Verma";
                numero.Date = "01";
                numero.Month = "01";
                numero.Year = "2000";
            }

            name = numero.Name;
            dd = numero.Date;
            mm = numero.Month;
            yy = numero.Year;

            lblName.Text = name;
            lblDOB.Text = numero.Date + "/" + numero.Month + "/" + numero.Year;
            lblLifepathno.Text = clsNumerology.calNumberTotal(numero.Date + numero.Month + numero.Year).ToString();
            lblBNo.Text = clsNumerology.calNumberTotal(numero.Date).ToString();

            listViewmbycarno.ItemsSource = obbycarNo;


        }
        void loadlang()
        {
            lblhname.Text = clsLanguage.getLanguageString("Name");
            lblhdob.Text = clsLanguage.getLanguageString("DOB");
            lblhbno.Text = clsLanguage.getLanguageString("Birth No");
            lblhlpno.Text = clsLanguage.getLanguageString("Life Path No");
            lblhvhno.Text = clsLanguage.getLanguageString("Vehicle No") + ":";
            lblh.Text = clsLanguage.getLanguageString("Vehicle Compatibility");
            lblhnum.Text = clsLanguage.getLanguageString("Number") + "#";
            lblhvibe.Text = clsLanguage.getLanguageString("Vibe") + "#";
            lblhlife.Text = clsLanguage.getLanguageString("Life") + "#";
            lblhbirth.Text = clsLanguage.getLanguageString("Birth") + "#";
            lblhCompt.Text = "✔️" + " : " + clsLanguage.getLanguageString("Compatible");
            lblhunhcomp.Text = "❌" + ": " + clsLanguage.getLanguageString("Uncompatible");
            lblhnuteral.Text = "N" + ": " + clsLanguage.getLanguageString("Neutral");
        }
        protected override void OnAppearing()
        {
            appear();
        }

        void appear()
        {
            // A fresh collection drops rows rated against the old numbers; rebinding is needed, or
            // new rows would go to a collection the view no longer shows.
            obbycarNo = new ObservableCollection<clsresult>();
            listViewmbycarno.ItemsSource = obbycarNo;
            // Recomputed from the fields, not numero, so edited birth details take effect.
            lblLifepathno.Text = clsNumerology.calNumberTotal(dd + mm + yy).ToString();
            lblBNo.Text = clsNumerology.calNumberTotal(dd).ToString();
        }

        String[] getCompatibleRes(int no)
        {
            // Element 0 rates against the life path number and element 1 against the birth number,
            // both read back from label text, so the labels must be set first.
            String[] arrr =
            { 
                 no +" "+   checkDOBres(no,lblLifepathno.Text),


                 no +" "+   checkDOBres(no,lblBNo.Text)
            };
            return arrr;
        }

        /// <summary>
        /// Friendly numbers are checked first, so a match found in both lists is shown as
        /// compatible; no match in either gives "N".
        /// </summary>
        String checkDOBres(int no, String matchno)
        {
            String x1 = clsNumerology.getFriendlyNums(no);
            String x2 = clsNumerology.getUNFriendlyNums(no);
            // A substring test on the strings returned by clsNumerology, not a parsed comparison.
            if (x1.Contains(matchno))
            {
                return "✔️";
            }
            else if (x2.Contains(matchno))
            {
                return "❌";
            }
            else
            {
                return "N";
            }
        }

        void carno_Clicked(object sender, EventArgs e)
        {
            var carno = entcarno.Text;

            int no = clsNumerology.calNumberTotal(carno);


            String[] res = getCompatibleRes(no);

            // A row is skipped only when the text, the reduced number and both ratings all equal
            // an existing row's.
            if (!obbycarNo.Any(x => x.Name == carno && x.No == no.ToString() && x.Result == res[0] && x.Result1 == res[1]))
            {
                obbycarNo.Add(new clsresult()
                {
                    Name = carno,
                    No = no.ToString(),
                    Result = res[0],
                    Result1 = res[1],

                });

            }
        }
        async void editBd_CLick(object sender, EventArgs e)
        {

            // The popup starts from the current details; appear = false is passed to the popup.
            var popup = new Popups.bdShortInput()
            {
                dd = dd,
                mm = mm,
                yy = yy,
                name = name,
                appear = false
            };
            await PopupNavigation.Instance.PushAsync(popup, true);
          
            // Waits until the popup reports how it closed; only "save" copies the values back.
            string response = await popup.PopupClosedTask;
            if (response == "save")
            {
                name = popup.name;
                var DOB = popup.DOB;
                lblName.Text = popup.name;
                lblDOB.Text = popup.dd + "/" + popup.mm + "/" + popup.yy;
                dd = popup.dd;
                mm = popup.mm;
                yy = popup.yy;
                appear();
            }

            // Runs for every response, so no popup stays on the stack after cancel or save.
            await PopupNavigation.Instance.PopAllAsync(true);
        }
        void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        void eraser1_Click(object sender, EventArgs e)
        {
            // Clears the bound collection in place, so the view empties at once.
            obbycarNo.Clear();
        }
    }
}
