/*
 * Holds part of the question page's state (place names, coordinates, colour, gender, location IDs,
 * a picked media file, and contact details) along with a time-conversion helper and back-button
 * handling that closes popups before leaving the page.
 */
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Media;
using Plugin.Media.Abstractions;
namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AskQuestions : ContentPage
    {
        private string placename;
        private string plocename;
        double lattt;
        double longg;
        /// <summary>
        /// Takes the text after the last space of tobb as the suffix; for "7:15 PM" the suffix is
        /// "PM", so d1 comes back 12 hours later. With no space the whole string is compared, and
        /// any other suffix returns d1 unchanged.
        /// </summary>
        private DateTime ConvertType(string tobb, DateTime d1)
        {

            DateTime combinedTime = d1;

            string tobtype = tobb.Substring(tobb.LastIndexOf(" ") + 1);
            if (tobtype == "PM")
                combinedTime = combinedTime.AddHours(12);

            return combinedTime;
        }
        Color color;
        Boolean iscolorchage = false;
        string gender="Male";
        int i;
        string IDcountry;
        string IDcity;
        string IDstate;
        /// <summary>
        /// A back press first closes the topmost popup with animation and is ignored while the
        /// activity indicator runs, so the page only closes when neither applies.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                //it means there is a popup is opened, close it instead of closing whole page. 
                PopupNavigation.Instance.PopAsync(true);
                return true; // Do not Exit page
            }
            else if (activity.IsRunning)
            {
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }
        protected override void OnDisappearing()
        {

        }
        protected async void SubProcedure()
        {

        }


        MediaFile file;
        string astrodays;
        string astrotime;
        string tz;
        string astroport;


        string date = "";
        string topic = "";
        string quest = "";
        string memail;
        string memphone;
        bool valueChanged = false;
        }
}
