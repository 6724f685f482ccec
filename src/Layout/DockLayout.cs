using Xamarin.Forms;

namespace torsaTro.Layout
{
    /// <summary>
    /// A cell of the SBC grid (viewSBC): a layout whose background is coloured when a line of
    /// vedha passes through it. The cells hold no children, so stacking is all the layout it needs.
    /// </summary>
    public class DockLayout : StackLayout
    {
    }
}
