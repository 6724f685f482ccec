/*
 * A Xamarin.Forms page whose button handler pushes a fresh bdnew page onto the current navigation
 * stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class birth : ContentPage
    {
        public birth()
        {
            InitializeComponent();
        }
        void Button_Clicked(object sender, EventArgs e)
        {
            // The push is not awaited, so the handler returns before the navigation completes.
            Navigation.PushAsync(new bdnew());
        }
    }
}
