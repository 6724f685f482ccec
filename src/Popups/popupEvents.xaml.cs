/*
 * A popup page that holds a public array of fixed life-event labels. When the page is constructed,
 * it builds its XAML components and then loads the default place from clsGen into a private field.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popupEvents : Rg.Plugins.Popup.Pages.PopupPage
    {
        private torsaTro.Models.placeList p ;
        /// <summary>
        /// Fourteen fixed event labels, ending with a catch-all "Other Event" entry.
        /// </summary>
        public string[] Events= new string[] {
            "Date of Marriage",
            "Joining of Service/Job",
            "Starting new business",
            "Purchase of Vehicle",
            "Purchase of Land/Property",
            "Birth date of Spouse",
            "Birth date of first child",
            "Birth date of Father",
            "Birth date of Mother",
            "Birth date of Brother",
            "Birth date of Sister",
            "Accident",
            "Death in family",
            "Other Event"
        };
        public popupEvents()
        {
            InitializeComponent();
            this.p = torsaTro.Gen_Classes.clsGen.GetDefaultPlace();
        }
        void addEvents()
        {
            
        }
    }
}
