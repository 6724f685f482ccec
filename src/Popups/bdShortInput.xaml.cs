/*
 * Shows a popup form that collects a name, a birth date and a gender, and hands the entries back
 * to whoever opened it. The caller can preset the public fields before pushing the page; the first
 * layout pass copies them into the controls. Each of the day, month and year buttons opens the
 * same date picker popup and takes all three values from it. Submit checks the name, stores a
 * bdshort object in the application properties, writes the entries back to the public fields and
 * completes PopupClosedTask with "save". Cancel completes it with "cancel".
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using torsaTro.DateTimePicker;
using torsaTro.Models;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class bdShortInput : PopupPage
    {
        /// <summary>
        /// Completed by submit with "save" or by cancel with "cancel", so a caller awaiting
        /// PopupClosedTask resumes either way.
        /// </summary>
        private TaskCompletionSource<string> taskCompletionSource;
        /// <summary>
        /// Created in the constructor, so the task exists before the page is pushed and the caller
        /// can await it at once.
        /// </summary>
        public Task<string> PopupClosedTask { get { return taskCompletionSource.Task; } }
        DateTime now = DateTime.Now;
        clsDateTime dt = new clsDateTime();
        /// <summary>
        /// False until the first layout pass has filled the controls; a caller that sets it to true
        /// beforehand skips that fill.
        /// </summary>
        public bool appear;

        /// <summary>
        /// Inputs before showing and outputs after submit; DOB joins day, month and year with
        /// slashes, so "5", "3" and "1990" give "5/3/1990".
        /// </summary>
        public string name, DOB, dd, mm, yy, gender;

        public bdShortInput()
        {
            InitializeComponent();
            taskCompletionSource = new TaskCompletionSource<string>();
            loadlanguage();
        }

        private void PopupPage_LayoutChanged(object sender, EventArgs e)
        {
            // LayoutChanged can fire many times, so the fill runs once and later layouts do not
            // overwrite what the user typed.
            if (!appear)
            {
                btnDate.Text = dd;
                btnMonth.Text = mm;
                btnyear.Text = yy;
                EntName.Text = name;

                // "Male", "0", null or empty selects male; any other value, such as "1" or
                // "Female", selects female.
                if (gender == "Male" || gender == "0")
                {
                    rbtnMale.IsChecked = true;
                }
                else if (string.IsNullOrEmpty(gender))
                {
                    rbtnMale.IsChecked = true;
                }
                else
                {
                    rbtnFeMale.IsChecked = true;
                }
                appear = true;
            }
        }

        private async void btnDate_Clicked(object sender, EventArgs e)
        {
            openDatePicker(0);
        }

        private void btnMonth_Clicked(object sender, EventArgs e)
        {
            openDatePicker(1);
        }

        private void btnyear_Clicked(object sender, EventArgs e)
        {
            openDatePicker(2);
        }

        /// <summary>
        /// The index 0, 1 or 2 passes on which part the picker starts with, but after it closes all
        /// three button texts are replaced by the picker's values.
        /// </summary>
        private async void openDatePicker(int popup = 0)
        {
            var popdp = new DateTimePicker.DatePkr(btnDate.Text, btnMonth.Text, btnyear.Text, popup);
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popdp);
            await popdp.PopupClosedTask;

            btnDate.Text=popdp.date;
            btnMonth.Text= popdp.month;
            btnyear.Text=popdp.year;
        }

        private void submit_Clicked(object sender, EventArgs e)
        {

            // Only the name is required; the date buttons keep whatever text they hold.
            if(string.IsNullOrEmpty(EntName.Text))
            {
                DependencyService.Get<IToastMessage>().Show("Enter Name");
                return;
            }
            var numerologyobj = new bdshort();
            numerologyobj.Date = btnDate.Text;
            numerologyobj.Month = btnMonth.Text;
            numerologyobj.Year = btnyear.Text;
            numerologyobj.Name = EntName.Text;

            // Gender is stored as "0" for male and "1" for female, the codes that the layout
            // handler reads back.
            if (rbtnMale.IsChecked == true)
            {
                numerologyobj.gender = "0";
            }
            else { numerologyobj.gender = "1"; }
            gender = numerologyobj.gender;

            // Saved under this key so other code can read the submission from the application
            // properties.
            Application.Current.Properties["NumerologyInput"] = numerologyobj;

            name = numerologyobj.Name;
            DOB = numerologyobj.Date + "/" + numerologyobj.Month + "/" + numerologyobj.Year;

            dd = btnDate.Text;
            mm = btnMonth.Text;
            yy = btnyear.Text;
            name = EntName.Text;
            DOB = btnDate.Text + "/" + btnMonth.Text + "/" + btnyear.Text;

            // TrySetResult leaves an already completed task as it is, so submitting a second time
            // on the same instance still closes the popup.
            taskCompletionSource.TrySetResult("save");
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        private void cancel_Click(object sender, EventArgs e)
        {
            taskCompletionSource.TrySetResult("cancel");
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        private void loadlanguage()
        {
            submit.Text = clsLanguage.getLanguageString("Submit");
            show.Text = clsLanguage.getLanguageString("Cancel");
            lblfemale.Text = clsLanguage.getLanguageString("Female");
            lblMale.Text = clsLanguage.getLanguageString("Male");
            lblYear.Text = clsLanguage.getLanguageString("Year");
            lblMonth.Text = clsLanguage.getLanguageString("Month");
            lblDate.Text = clsLanguage.getLanguageString("Date");
            lblName.Text = clsLanguage.getLanguageString("Name");
        }
    }
}
