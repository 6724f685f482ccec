using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashaView : ContentView
    {
       
    }

}
