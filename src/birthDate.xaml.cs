/*
 * Highlights only the most recently tapped label, colouring it light sea green and returning the
 * previously highlighted one to white.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class dateTime : ContentView
    {
        Label previouslbl;
        Label nextlbl;
        public dateTime()
        {
            InitializeComponent();
        }
        private void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
            Label lblnow = (Label)sender;

            // On the first tap there is no earlier label to reset yet.
            if (previouslbl == null)
            {
                previouslbl = lblnow;
                nextlbl = lblnow;

                previouslbl.Background = Brush.LightSeaGreen;
            }
            else
            {
                nextlbl = lblnow;
                nextlbl.Background = Brush.LightSeaGreen;

                previouslbl.Background = Brush.White;
                previouslbl = lblnow;
            }
            // Reapplied after the white reset so that tapping the already highlighted label again
            // keeps it green.
            nextlbl.Background = Brush.LightSeaGreen;
        }
    }
}
