/*
 * Shows a compass page driven by its MyCompassVM binding context. The constructor loads the XAML,
 * records the page name, sets a translated title, then runs the view model's start command.
 * Leaving the page runs the stop command, and the image button returns to the root page.
 */
using torsaTro.Models;

using System;
using Xamarin.Essentials;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Compass : ContentPage
    {
        public Compass()
        {
            InitializeComponent();
            torsaTro.Gen_Classes.clsGen.CurrentPage = "Compass";
            Title = torsaTro.Gen_Classes.clsLanguage.getLanguageString("Vastu Compass");
            Start();
        }

        public void Start()
        {
            // Skips starting when the Essentials compass is already monitoring, so no second start
            // is issued.
            if (Xamarin.Essentials.Compass.IsMonitoring)
                return;

            // Failures, including a device without a compass, are only written to the console, so
            // the page still opens.
            try
            {
                ((MyCompassVM)BindingContext).StartCommand.Execute(null);
            }
            catch (FeatureNotSupportedException ex)
            {
                Console.WriteLine(ex.Message);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (DesignMode.IsDesignModeEnabled)
                return;
        }

        protected override void OnDisappearing()
        {
            // Any exception, including one from the stop command, is swallowed so leaving the page
            // never throws.
            try
            {
                base.OnDisappearing();

                if (DesignMode.IsDesignModeEnabled)
                    return;

                ((MyCompassVM)BindingContext).StopCommand.Execute(null);
            }
            catch (Exception ex)
            {
            }
        }
        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }
    }
}
