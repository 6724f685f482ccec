using System.Collections.Generic;
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    /// <summary>
    /// Result of the match by name: the compatibility tab shows the readings the service returned
    /// for the two names.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class tabpageMatchbyname : TabbedPage
    {
        public tabpageMatchbyname(Dictionary<string, string> result)
        {
            InitializeComponent();
            clsGen.CurrentPage = "tabpageMatchbyname";
            Title = clsLanguage.getLanguageString("Match Making");
            pgCompatibility.Title = clsLanguage.getLanguageString("Compatibility");
            pgCompatibility.appear(string.Join("\n", result.Values));
        }
    }
}
