/*
 * Declares an empty class with a parameterless constructor, marked for compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class PopupSaveFolderBase
    {
        public PopupSaveFolderBase()
        {
        }
    }
}
