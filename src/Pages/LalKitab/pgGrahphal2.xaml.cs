/*
 * Second Lal Kitab planet tab: it fills its three planet slots with planets 4 to 6 through the
 * shared setGrahphal. It then marks itself loaded only when that call returns text.
 */
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.LalKitab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgGrahphal2 : ContentPage
    {
        public bool appear;
        public string[] text;
        public pgGrahphal2()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(pgGrahphal2);
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                appearPage();
            }
        }
        public void appearPage()
        {
            text = pgLalkitabPred.setGrahphal(this, 4);
            // A null result means the load failed, so the next appearance tries again.
            appear = text != null;
        }
    }
}
