using System;
using System.Linq;
using System.Threading.Tasks;
using torsaTro.Gen_Classes;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    /// <summary>
    /// Personal details of a birth record. PopupBD opens it as a popup and, on "save", copies the
    /// public fields into its record; the home page opens it on the navigation stack.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class personaldet : Rg.Plugins.Popup.Pages.PopupPage
    {
        TaskCompletionSource<string> taskCompletionSource;
        public Task<string> PopupClosedTask => taskCompletionSource.Task;

        public string granfathername = "";
        public string grandmothername = "";
        public string phone = "";
        public string email = "";
        public string gotra = "";
        public string caste = "";

        public personaldet()
        {
            InitializeComponent();
            taskCompletionSource = new TaskCompletionSource<string>();
            lblheading.Text = clsLanguage.getLanguageString("Personal") + " " + clsLanguage.getLanguageString("Details");
        }

        private void btnSave_Clicked(object sender, EventArgs e)
        {
            granfathername = entGrandFather.Text;
            grandmothername = entGrandMother.Text;
            phone = entPhone.Text;
            email = entEmail.Text;
            gotra = entGotra.Text;
            caste = entCaste.Text;
            taskCompletionSource.TrySetResult("save");
            close();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            taskCompletionSource.TrySetResult("Cancel");
            close();
        }

        void close()
        {
            // Shown as a popup from PopupBD, as a page from the home page.
            if (PopupNavigation.Instance.PopupStack.Contains(this))
                PopupNavigation.Instance.PopAsync(true);
            else
                Navigation.PopAsync();
        }
    }
}
