/*
 * Code-behind for a XAML-defined content view; its constructor just loads the markup.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class bdInput : ContentView
    {
        public bdInput()
        {
            // Builds the child controls declared in the compiled XAML.
            InitializeComponent();
        }
    }
}
