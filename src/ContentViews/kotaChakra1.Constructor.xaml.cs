using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class kotaChakra1 : ContentView
    {

        /// <summary>
        /// Cells start empty except stkNak3's image; callers fill the rest.
        /// </summary>
        public kotaChakra1()
        {
            // Must run first; it creates the named lines and stkNak cells.
            InitializeComponent();
        }
    }
}
