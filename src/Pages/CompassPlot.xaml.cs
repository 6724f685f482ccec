using System;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    /// <summary>
    /// Vastu plot: the 16 Vastu zones laid round the border of a 5 x 5 plot (Brahmasthan in the
    /// middle), each with what it signifies, turned with the compass heading like the Vastu
    /// Compass dial.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompassPlot : ContentPage
    {
        // Border cells of the plot clockwise from the top middle; zone i (22.5 degrees each,
        // index 0 = North) sits at row arrRow[i], column arrCol[i].
        int[] arrRow = new int[] { 0, 0, 0, 1, 2, 3, 4, 4, 4, 4, 4, 3, 2, 1, 0, 0 };
        int[] arrCol = new int[] { 2, 3, 4, 4, 4, 4, 4, 3, 2, 1, 0, 0, 0, 0, 0, 1 };

        public CompassPlot()
        {
            InitializeComponent();
            clsGen.CurrentPage = "CompassPlot";
            Title = clsLanguage.getLanguageString("Vastu") + " " + clsLanguage.getLanguageString("Plot");
            lblTitle.Text = Title;
            lblCentre.Text = clsLanguage.getLanguageString("Brahmasthan");
            drawPlot();
            try
            {
                ((MyCompassVM)BindingContext).StartCommand.Execute(null);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// The zone texts come from the compass view model's own table: a heading in the middle of
        /// zone i gives that zone's direction, meaning and colour.
        /// </summary>
        private void drawPlot()
        {
            MyCompassVM zone = new MyCompassVM();
            for (int i = 0; i < 16; i++)
            {
                zone.Heading = i * 22.5;
                string[] lbl = zone.LblText.Split(' ');
                Label label = new Label
                {
                    Text = lbl[lbl.Length - 1] + "\n" + zone.Signify,
                    BackgroundColor = zone.SignifyColor,
                    TextColor = Color.Black,
                    FontSize = 10,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                Grid.SetRow(label, arrRow[i]);
                Grid.SetColumn(label, arrCol[i]);
                gridPlot.Children.Add(label);
            }
        }

        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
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
