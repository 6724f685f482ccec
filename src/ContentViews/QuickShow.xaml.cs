/*
 * Animates an icon and opens one of two popups when tapped, depending on the islalkitab flag. The
 * standard popup is stored in clsGen.popQkKundli and reused across taps, while the other variant
 * is created anew each time. Each popup's closePopup event restores the icon, and the standard
 * popup's changedata is forwarded through ChangeData.
 */
using torsaTro.Gen_Classes;
using torsaTro.Popups;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuickShow : ContentView
    {
        /// <summary>
        /// Raised with the popup's own sender and arguments, so subscribers see the popup as
        /// sender.
        /// </summary>
        public event EventHandler ChangeData;

        public bool islalkitab = false;

        public QuickShow()
        {
            InitializeComponent();
        }

        private async void QuickKundli_Tapped(object sender, EventArgs e)
        {
            imgicon.Source = "close.png";
            await imgicon.RotateTo(360, 150);
            // Resetting to 0 lets the next RotateTo(360) turn fully instead of finding the icon
            // already at 360.
            imgicon.Rotation = 0;
            // ClassId marks the open state as "true", reverted to "false" in ClosePopup.
            imgicon.ClassId = "true";

            if (islalkitab == false)
            {
                popQuickKundli popup = null;

                if(clsGen.popQkKundli == null)
                {
                    popup = new popQuickKundli();
                    clsGen.popQkKundli = popup;
                }
                else
                {
                    popup = clsGen.popQkKundli;
                }

                // Removing before adding keeps the reused popup from gathering one extra handler
                // per tap.
                popup.closePopup -= ClosePopup;
                popup.changedata -= Kund_changedata;
                popup.closePopup += ClosePopup;
                popup.changedata += Kund_changedata;
                PopupNavigation.Instance.PushAsync(popup, true);
            }
            else
            {
                var popup = new popQuickKundliLK();
                // A new popup each time, so no earlier handlers need removing.
                popup.closePopup += ClosePopup;
                await PopupNavigation.Instance.PushAsync(popup, true);
            }
        }

        private void Kund_changedata(object sender, EventArgs e)
        {
            if(ChangeData != null)
            {
                ChangeData(sender, e);
            }
        }

        private async void ClosePopup(object sender, EventArgs e)
        {
            imgicon.Source = "appiconkc.png";
            imgicon.ClassId = "false";
            await imgicon.RotateTo(360, 150);
            imgicon.Rotation = 0;
        }

    }
}
