using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashaView : ContentView
    {
       
    }

    public class dashaFound
    {
        public string Plname { get; set; }
        /// <summary>
        /// Dates stay as text, not DateTime; parse them before comparing or sorting.
        /// </summary>
        public string StartDt { get; set; }
        public string endDt { get; set; }
    }
}
