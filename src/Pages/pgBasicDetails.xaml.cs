/*
 * Writes the name, the birth date and time, the place, the coordinates, the time zone and the
 * tithi of clsAstroCalc.currentBirthdta into labels. It does this once on the first appearance
 * that finds a chart loaded.
 */
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    /// <summary>
    /// Birth details of the loaded chart, in a RenderStack so horoscopePage can share it as an image.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgBasicDetails : ContentPage
    {
        public bool appear = false;

        public pgBasicDetails()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            if (!appear)
            {
                setData();
            }
        }

        public void setData()
        {
            var bd = clsAstroCalc.currentBirthdta;
            // With no chart loaded, the method returns before setting appear, so the next
            // appearance tries again.
            if (bd == null)
                return;
            lblname.Text = bd.Name;
            lblBirthDate.Text = clsLanguage.getDateofBirthString(bd.Date, bd.Month, bd.Year, bd.Hour, bd.Minutes, bd.Seconds, false);
            // Place, city and country are joined with ", " as they are, with no check for empty
            // parts.
            lblBirthPlace.Text = bd.Place + ", " + bd.City + ", " + bd.Country;
            lblLatitude.Text = clsLanguage.getLanguageString("Latitude") + ": " + bd.Lattitude;
            lblLongitude.Text = clsLanguage.getLanguageString("Longitude") + ": " + bd.Longitude;
            lblTimezone.Text = clsLanguage.getLanguageString("Time Zone") + ": " + bd.TimeZone;
            // The tithi name comes from clsAstroCalc rather than from the birth record, and is
            // translated before it is shown.
            lblTithi.Text = clsLanguage.getLanguageString("Tithi") + ": " + clsLanguage.getLanguageString(clsAstroCalc.TithiName);
            appear = true;
        }
    }
}
