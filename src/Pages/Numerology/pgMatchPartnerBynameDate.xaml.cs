/*
 * Compares one person, the subject, with partners by name number and by birth and life path
 * numbers, and lists each result with ✔️, ❌ or N. The constructor picks the subject from stored
 * application properties, or from a fixed default, and writes the subject's numbers into labels.
 * The match handlers later read those label texts as the reference values, so the labels hold
 * shared state. Results are added to two observable collections shown by two list views, and exact
 * duplicates are skipped. Editing the subject through a popup recomputes the labels, so later
 * matches use the new person, while rows already listed keep their old result.
 */
using System;
using System.Linq;
using torsaTro.Gen_Classes;
using torsaTro.Popups;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgMatchPartnerBynameDate : ContentPage
    {
        /// <summary>
        /// Holds the subject's name and date parts as strings; the constructor fills it, and
        /// editBd_CLick both reads it to prefill the popup and overwrites it after a save.
        /// </summary>
        Models.bdshort numero = new Models.bdshort();
        /// <summary>
        /// Name-match rows; because these are observable collections, Add and Clear update the list
        /// views they are bound to in the constructor.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<clsresult> obbyname = new System.Collections.ObjectModel.ObservableCollection<clsresult>();
        System.Collections.ObjectModel.ObservableCollection<clsresult> obbyDOB = new System.Collections.ObjectModel.ObservableCollection<clsresult>();

        public pgMatchPartnerBynameDate()
        {
            InitializeComponent();
            BindingContext = this;
            loadlang();
            lblth.Text = clsLanguage.getLanguageString("Match By Name & DOB");
            listViewm.ItemsSource = obbyname;
            listViewmbyDOB.ItemsSource = obbyDOB;
            string name = "";
            Title = clsLanguage.getLanguageString("Partner/Love Match");
            // Source priority is a stored bdshort object first, then the JSON under "bd", then the
            // fixed default person.
            if (clsGen.CheckPropertiesContains("NumerologyInput"))
            {
                // The stored value is cast directly, so it must already be a Models.bdshort
                // object, not a JSON string.
                numero = (Models.bdshort)Application.Current.Properties["NumerologyInput"];
            }
            else if (clsGen.CheckPropertiesContains("bd"))
            {
                // Only the name and the three date parts are copied from the deserialized record.
                var birthd = Newtonsoft.Json.JsonConvert.DeserializeObject<torsaTro.Models.torsatro>(Application.Current.Properties["bd"].ToString());
                numero.Name = birthd.Name;
                numero.Date = birthd.Date;
                numero.Month = birthd.Month;
                numero.Year = birthd.Year;
            }
            else
            {
                numero.Name = "Jane Doe";
                numero.Date = "01";
                numero.Month = "01";
                numero.Year = "2000";
            }
            name = numero.Name;
            string dobname = numero.Date + "/" + numero.Month + "/" + numero.Year;
            lblName.Text = name;
            lblDOB.Text = numero.Date + "/" + numero.Month + "/" + numero.Year;
            // The subject's name number is kept only as label text, and getCompatibleRes compares
            // partners' friendly lists against this exact string.
            lblvibrationno.Text = clsNumerology.getNameNum(lblName.Text, true, false);
            // The life path number is computed from the day, month and year strings joined
            // together; the default person gives "01012000".
            lifepathno.Text = clsNumerology.calNumberTotal(numero.Date + numero.Month + numero.Year).ToString();
            // The birth number uses only the day string, for example "01" for the default person.
            birthno.Text = clsNumerology.calNumberTotal(numero.Date).ToString();
        }

        /// <summary>
        /// Sets header and legend labels from language lookups, so it needs the controls that
        /// InitializeComponent creates.
        /// </summary>
        void loadlang()
        {
            lblhname.Text = clsLanguage.getLanguageString("Name");
            lblhdob.Text = clsLanguage.getLanguageString("DOB");
            lblhbno.Text = clsLanguage.getLanguageString("Birth No");
            lblhlpno.Text = clsLanguage.getLanguageString("Life Path No");
            lblh1p.Text = clsLanguage.getLanguageString("Match by Date of Birth");
            lblh1.Text = clsLanguage.getLanguageString("Enter Partner's Date of Birth");
            lblhyourvibe.Text = clsLanguage.getLanguageString("Namaank");
            lblhpn.Text = clsLanguage.getLanguageString("Partner's Name");
            lblh.Text = clsLanguage.getLanguageString("Match by Name");
            lblname1.Text = clsLanguage.getLanguageString("Name");
            lblh.Text = clsLanguage.getLanguageString("Match by Name");
            lblhresult.Text = clsLanguage.getLanguageString("Result");
            lblhname1.Text = clsLanguage.getLanguageString("Name");
            lblhvibe.Text = clsLanguage.getLanguageString("Vibe") + "#";
            lblhlp.Text = clsLanguage.getLanguageString("Life Path") + "#";
            lblhdob1.Text = clsLanguage.getLanguageString("DOB");
            lblhbirth.Text = clsLanguage.getLanguageString("Birth") + "#";
            lblhCompt.Text = "✔️ : " + clsLanguage.getLanguageString("Compatible");
            lblhunhcomp.Text = "❌: " + clsLanguage.getLanguageString("Uncompatible");
            lblhnuteral.Text = "N: " + clsLanguage.getLanguageString("Neutral");
            lblhCompt1.Text = "✔️ : " + clsLanguage.getLanguageString("Compatible");
            lblhunhcomp1.Text = "❌: " + clsLanguage.getLanguageString("Uncompatible");
            lblhnuteral1.Text = "N: " + clsLanguage.getLanguageString("Neutral");
        }
        private void matchbyname_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(EntName.Text))
            {
                DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Name First");
                return;
            }
            // The partner's name number comes back as text and is converted to int, because the
            // friendly and unfriendly lookups take a number.
            var no = Convert.ToInt32(clsNumerology.getNameNum(EntName.Text, true, false));
            var res = getCompatibleRes(no);
            // A row counts as a duplicate only if name, number and mark all match, so the same
            // partner can be listed again after the subject is edited.
            if (!obbyname.Any(x => x.Name == EntName.Text && x.No == no.ToString() && x.Result == res))
            {
                obbyname.Add(new clsresult { Name = EntName.Text, No = no.ToString(), Result = res });
            }
        }
        private void matchbyDOB_CLick(object sender, EventArgs e)
        {
            // All three date fields must be filled before the stricter calendar check below runs.
            if (string.IsNullOrEmpty(EntDD.Text) || string.IsNullOrEmpty(EntMM.Text) || string.IsNullOrEmpty(EntYY.Text))
            {
                DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Correct Date of Birth");
                return;
            }
            if (!clsGen.CheckValidDateTime(EntDD.Text, EntMM.Text, EntYY.Text))
            {
                DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Correct Date of Birth");
                return;
            }
            // Element 0 is the partner's birth number with its mark, and element 1 is the life
            // path total with its mark.
            var res = getDOBres(EntDD.Text, EntMM.Text, EntYY.Text);
            // For date rows the Name field holds the date text as typed, so "5/3/1990" and
            // "05/03/1990" count as different rows.
            if (!obbyDOB.Any(x => x.Name == EntDD.Text + "/" + EntMM.Text + "/" + EntYY.Text && x.No == res[0] && x.Result == res[1]))
            {
                obbyDOB.Add(new clsresult { Name = EntDD.Text + "/" + EntMM.Text + "/" + EntYY.Text, No = res[0], Result = res[1] });
            }
        }

        private void eraser_Click(object sender, EventArgs e)
        {
            obbyname.Clear();
        }
        private void eraser1_Click(object sender, EventArgs e)
        {
            obbyDOB.Clear();
        }
        /// <summary>
        /// Looks up the partner number's friendly list first, so a subject number that appears in
        /// both lists gets ✔️; if it is in neither list the result is N.
        /// </summary>
        string getCompatibleRes(int no)
        {
            var friendly = clsNumerology.getFriendlyNums(no);
            var unfriendly = clsNumerology.getUNFriendlyNums(no);
            if (friendly.Contains(lblvibrationno.Text))
                return "✔️";
            if (unfriendly.Contains(lblvibrationno.Text))
                return "❌";
            return "N";
        }
        /// <summary>
        /// Scores a partner's date against the subject. For "05", "03", "1990" the total comes from
        /// "05031990" and is checked against lifepathno, and the birth number comes from "05" and
        /// is checked against birthno. Each result is the number, a space and its mark.
        /// </summary>
        string[] getDOBres(string dd, string mm, string yyyy)
        {

            var total = clsNumerology.calNumberTotal(dd + mm + yyyy);
            var birthn = clsNumerology.calNumberTotal(dd);
            string res = checkDOBres(birthn, birthno.Text);
            string res1 = checkDOBres(total, lifepathno.Text);
            return new[] { "" + birthn + " " + res, "" + total + " " + res1 };
        }
        /// <summary>
        /// Allows only day values up to 31, and two digits move focus to the month field. A value
        /// like 45 shows a toast but is kept, because the old text is restored only when the input
        /// is longer than two characters. Text that is not a number makes Convert throw, and the
        /// catch restores the old text.
        /// </summary>
        private void entDate_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;
            try
            {
                if (Convert.ToInt32(e.NewTextValue) > 31)
                {
                    DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Date");
                    if (e.NewTextValue.Length > 2)
                        EntDD.Text = e.OldTextValue;
                    return;
                }
                if (e.NewTextValue.Length == 2)
                {
                    EntDD.Text = e.NewTextValue;
                    EntMM.Focus();
                }
            }
            catch (Exception x)
            {
                EntDD.Text = e.OldTextValue;
            }
        }
        /// <summary>
        /// Same pattern for the month with a limit of 12, except an out-of-range value only shows a
        /// toast and is never restored; two digits move focus to the year.
        /// </summary>
        private void entMonth_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;
            try
            {
                if (Convert.ToInt32(e.NewTextValue) > 12)
                {
                    DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Month");
                    return;
                }
                if (e.NewTextValue.Length == 2)
                {
                    EntMM.Text = e.NewTextValue;
                    EntYY.Focus();
                }
            }
            catch (Exception x)
            {
                EntMM.Text = e.OldTextValue;
            }
        }
        /// <summary>
        /// The year field gets no numeric check here; input longer than four characters only shows
        /// a warning.
        /// </summary>
        private void entYear_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue))
                return;
            try
            {
                if (e.NewTextValue.Length > 4)
                    DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Valid Year");

            }
            catch (Exception x)
            {
                EntYY.Text = e.OldTextValue;
            }
        }
        /// <summary>
        /// Uses the same rule as getCompatibleRes, but the reference number is passed in, so one
        /// method serves both the birth number and the life path checks.
        /// </summary>
        string checkDOBres(int no, string matchno)
        {
            var friendly = clsNumerology.getFriendlyNums(no);
            var unfriendly = clsNumerology.getUNFriendlyNums(no);
            if (friendly.Contains(matchno))
                return "✔️";
            if (unfriendly.Contains(matchno))
                return "❌";
            return "N";
        }
        
        async void editBd_CLick(object sender, EventArgs e)
        {
            // The popup starts with the subject's current values.
            var popup = new bdShortInput { appear = false, dd = numero.Date, mm = numero.Month, yy = numero.Year, name = numero.Name };
            await PopupNavigation.Instance.PushAsync(popup);
            // Waiting for the popup to close ensures the labels are read from the values the user
            // confirmed, not from the popup's initial values; a cancel leaves them as they are.
            if (await popup.PopupClosedTask != "save")
                return;
            // The popup supplies the date for display as one DOB string, and the separate parts
            // are copied into numero below.
            lblName.Text = popup.name;
            lblDOB.Text = popup.DOB;
            lblvibrationno.Text = clsNumerology.getNameNum(lblName.Text, true, false);
            // Date matches and the next edit use the edited person too.
            numero.Name = popup.name;
            numero.Date = popup.dd;
            numero.Month = popup.mm;
            numero.Year = popup.yy;
            // Both date-based numbers are recomputed from the saved parts, the same way the
            // constructor computes them.
            lifepathno.Text = clsNumerology.calNumberTotal(numero.Date + numero.Month + numero.Year).ToString();
            birthno.Text = clsNumerology.calNumberTotal(numero.Date).ToString();
        }
        void imgHome_Tapped(object sender, EventArgs e)
        {
            // Returns to the previous page in the navigation stack; the call is not awaited.
            Navigation.PopAsync();
        }
    }
}
