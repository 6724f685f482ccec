/*
 * A Xamarin.Forms page with a red background: tapping an image shows an alert, and the image
 * button pushes a new bdnew page onto the navigation stack.
 */
namespace torsaTro.Pages {
    using global::System;
    using global::System.Collections.Generic;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class catg : global::Xamarin.Forms.ContentPage {
        
        public catg() {
            this.InitializeComponent();
            // Set after InitializeComponent, so it overrides any background color the XAML
            // assigns.
            this.BackgroundColor = Color.Red;
        }

        private void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            Image imageSender = (Image)sender;
            // Handle the tap
            DisplayAlert("Alert", "Tap to Check !", "Close");
        }

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            // Pushing a page relies on this page being hosted inside a NavigationPage.
            Navigation.PushAsync(new bdnew());
        }

    }
}
