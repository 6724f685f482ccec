namespace torsaTro.ContentViews
{
    using torsaTro.AstroClasses;
    using torsaTro.Gen_Classes;
    using torsaTro.Models;
    using Xamarin.Forms;
    using Xamarin.Forms.Shapes;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class viewYogniDasha : ContentView
    {
        /// <summary>
        /// Content comes only from the compiled XAML; no period data is passed in here.
        /// </summary>
        public viewYogniDasha()
        {
            InitializeComponent();
        }
    }
}
