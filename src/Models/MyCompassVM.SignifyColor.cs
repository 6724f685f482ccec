/*
 * Declares a private Color field on the partial compass view model.
 */
using Xamarin.Forms;

namespace torsaTro.Models
{
    public partial class MyCompassVM
    {
        Color _signifyColor;
    }
}
