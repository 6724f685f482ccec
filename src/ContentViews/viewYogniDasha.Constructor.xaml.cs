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
        /// No period data is passed in here: the periods are computed from the loaded chart.
        /// </summary>
        public viewYogniDasha()
        {
            InitializeComponent();
            loadDasha();
        }
    }
}
