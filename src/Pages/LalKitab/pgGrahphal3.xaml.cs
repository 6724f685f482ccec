/*
 * Third Lal Kitab planet tab: the same shared setGrahphal fills its slots with planets 7 to 9,
 * using the reply stored for all tabs.
 */
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.LalKitab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgGrahphal3 : ContentPage
    {
        public bool appear;
        public string[] text;
        public pgGrahphal3()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(pgGrahphal3);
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
            text = pgLalkitabPred.setGrahphal(this, 7);
            // A null result leaves appear false, so OnAppearing calls setGrahphal again.
            appear = text != null;
        }
    }
}
