/*
 * Defines the four docking edges, numbered Left 0 through Bottom 3.
 */
using Xamarin.Forms;

namespace torsaTro.Layout {
    public  enum Dock { Left, Top, Right, Bottom }
 
}
