using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using torsaTro.Views;
using torsaTro;
using torsaTro.Supremes;
using torsaTro.BirthUC;
using torsaTro.Models;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NorthChart1 : ContentView
    {
        private torsaTro.Render.ViewRender mainStack;
        private Label lblChartName;
        private CheckBox chkboxHouse;
        private CheckBox chkboxDeg;
        private Label lblD;
        private CheckBox chkboxMin;
        private Label lblM;
        private Grid maingrid;
        private Label lblh1;
        private Label lblh2;
        private Label lblh3;
        private Label lblh4;
        private Label lblh5;
        private Label lblh6;
        private Label lblh7;
        private Label lblh8;
        private Label lblh9;
        private Label lblh10;
        private Label lblh11;
        private Label lblh12;
        private AbsoluteLayout absolute;
        private FFImageLoading.Forms.CachedImage imgchartT;
        private Label lblhouse1;
        private Label lblhouse2;
        private Label lblhouse3;
        private Label lblhouse4;
        private Label lblhouse5;
        private Label lblhouse6;
        private Label lblhouse7;
        private Label lblhouse8;
        private Label lblhouse9;
        private Label lblhouse10;
        private Label lblhouse11;
        private Label lblhouse12;
        private StackLayout stkDetailed;

        /// <summary>
        /// Builds the whole view tree in code; IsVisible on the side numbers follows the
        /// "showPanel" binding.
        /// </summary>
        public NorthChart1()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var lblstyle = new Style(typeof(Label));
            lblstyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            Resources = new ResourceDictionary();
            Resources.Add("lblstyle", lblstyle);
            BackgroundColor = Color.White;

            mainStack = new torsaTro.Render.ViewRender { Margin = new Thickness(10, 0) };

            var headerStack = new StackLayout { Orientation = StackOrientation.Horizontal };

            lblChartName = new Label
            {
                Style = lblstyle,
                Margin = new Thickness(5, 5, 8, 0),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                TextDecorations = TextDecorations.Underline
            };
            headerStack.Children.Add(lblChartName);

            chkboxHouse = new CheckBox { HorizontalOptions = LayoutOptions.Start };
            chkboxHouse.SetBinding(IsVisibleProperty, "blnShowCheckbox");
            chkboxHouse.IsChecked = true;
            chkboxHouse.CheckedChanged += chkboxHouse_CheckedChanged;
            chkboxHouse.Margin = new Thickness(5, 0, -8, 0);
            headerStack.Children.Add(chkboxHouse);

            var lblHouseDegree = new Label
            {
                Text = "House Degree",
                Style = lblstyle,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            lblHouseDegree.SetBinding(IsVisibleProperty, "blnShowCheckbox");
            lblHouseDegree.VerticalTextAlignment = TextAlignment.Center;
            headerStack.Children.Add(lblHouseDegree);

            chkboxDeg = new CheckBox { HorizontalOptions = LayoutOptions.EndAndExpand };
            chkboxDeg.CheckedChanged += chkboxDeg_CheckedChanged;
            chkboxDeg.VerticalOptions = LayoutOptions.Center;
            headerStack.Children.Add(chkboxDeg);

            lblD = new Label
            {
                Text = "D",
                Margin = new Thickness(-7, 0, 0, 0),
                Style = lblstyle,
                VerticalTextAlignment = TextAlignment.Center
            };
            var tapDegree = new TapGestureRecognizer();
            tapDegree.Tapped += cbDegree_Tapped;
            lblD.GestureRecognizers.Add(tapDegree);
            headerStack.Children.Add(lblD);

            chkboxMin = new CheckBox { HorizontalOptions = LayoutOptions.End };
            chkboxMin.CheckedChanged += chkboxMin_CheckedChanged;
            chkboxMin.IsVisible = false;
            chkboxMin.VerticalOptions = LayoutOptions.Center;
            headerStack.Children.Add(chkboxMin);

            lblM = new Label
            {
                Text = "M",
                Margin = new Thickness(-7, 0, 0, 0),
                Style = lblstyle,
                VerticalTextAlignment = TextAlignment.Center,
                IsVisible = false
            };
            var tapMinutes = new TapGestureRecognizer();
            tapMinutes.Tapped += cbMinutes_Tapped;
            lblM.GestureRecognizers.Add(tapMinutes);
            headerStack.Children.Add(lblM);

            mainStack.Children.Add(headerStack);

            maingrid = new Grid
            {
                HeightRequest = 370,
                WidthRequest = 370,
                Margin = new Thickness(-5, -5, -5, 0)
            };

            var topStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start
            };
            topStack.SetBinding(IsVisibleProperty, "showPanel");
            lblh2 = CreateTopBottomNumber("2");
            topStack.Children.Add(lblh2);
            lblh1 = CreateTopBottomNumber("1");
            topStack.Children.Add(lblh1);
            lblh12 = CreateTopBottomNumber("12");
            topStack.Children.Add(lblh12);
            maingrid.Children.Add(topStack);

            var leftStack = new StackLayout { HorizontalOptions = LayoutOptions.Start };
            leftStack.SetBinding(IsVisibleProperty, "showPanel");
            lblh3 = CreateSideNumber("3", LayoutOptions.Start);
            leftStack.Children.Add(lblh3);
            lblh4 = CreateSideNumber("4", LayoutOptions.Start);
            leftStack.Children.Add(lblh4);
            lblh5 = CreateSideNumber("5", LayoutOptions.Start);
            leftStack.Children.Add(lblh5);
            maingrid.Children.Add(leftStack);

            var rightStack = new StackLayout { HorizontalOptions = LayoutOptions.End };
            rightStack.SetBinding(IsVisibleProperty, "showPanel");
            lblh11 = CreateSideNumber("11", LayoutOptions.End);
            rightStack.Children.Add(lblh11);
            lblh10 = CreateSideNumber("10", LayoutOptions.End);
            rightStack.Children.Add(lblh10);
            lblh9 = CreateSideNumber("9", LayoutOptions.End);
            rightStack.Children.Add(lblh9);
            maingrid.Children.Add(rightStack);

            var bottomStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End
            };
            bottomStack.SetBinding(IsVisibleProperty, "showPanel");
            lblh6 = CreateTopBottomNumber("6");
            bottomStack.Children.Add(lblh6);
            lblh7 = CreateTopBottomNumber("7");
            bottomStack.Children.Add(lblh7);
            lblh8 = CreateTopBottomNumber("8");
            bottomStack.Children.Add(lblh8);
            maingrid.Children.Add(bottomStack);

            absolute = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 330,
                WidthRequest = 330
            };
            var tapAbsolute = new TapGestureRecognizer();
            tapAbsolute.Tapped += absoluteLayout_Tapped;
            absolute.GestureRecognizers.Add(tapAbsolute);

            imgchartT = new FFImageLoading.Forms.CachedImage
            {
                Margin = new Thickness(2, 0, 2, 0),
                BackgroundColor = Color.White,
                Source = "Design02S",
                Aspect = Aspect.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 330,
                WidthRequest = 330
            };
            absolute.Children.Add(imgchartT);

            lblhouse1 = CreateHouseLabel(lblstyle);
            lblhouse2 = CreateHouseLabel(lblstyle);
            lblhouse3 = CreateHouseLabel(lblstyle);
            lblhouse4 = CreateHouseLabel(lblstyle);
            lblhouse5 = CreateHouseLabel(lblstyle);
            lblhouse6 = CreateHouseLabel(lblstyle);
            lblhouse7 = CreateHouseLabel(lblstyle);
            lblhouse8 = CreateHouseLabel(lblstyle);
            lblhouse9 = CreateHouseLabel(lblstyle);
            lblhouse10 = CreateHouseLabel(lblstyle);
            lblhouse11 = CreateHouseLabel(lblstyle);
            lblhouse12 = CreateHouseLabel(lblstyle);

            maingrid.Children.Add(absolute);
            mainStack.Children.Add(maingrid);

            stkDetailed = new StackLayout
            {
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, -15, 0, 0)
            };
            mainStack.Children.Add(stkDetailed);

            Content = mainStack;
        }

        /// <summary>
        /// The top and bottom numbers use CenterAndExpand so that each row of three splits the
        /// width of the grid evenly.
        /// </summary>
        private static Label CreateTopBottomNumber(string text)
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                Text = text,
                VerticalTextAlignment = TextAlignment.Center
            };
        }

        /// <summary>
        /// Side numbers are rotated -90 degrees and kept from wrapping so that "10" and "11" stay
        /// on one line when drawn sideways.
        /// </summary>
        private static Label CreateSideNumber(string text, LayoutOptions horizontalOptions)
        {
            return new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = horizontalOptions,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 12,
                Text = text,
                VerticalTextAlignment = TextAlignment.End,
                Rotation = -90,
                LineBreakMode = LineBreakMode.NoWrap
            };
        }

        private Label CreateHouseLabel(Style style)
        {
            var label = new Label
            {
                FontSize = 16,
                Style = style
            };
            // Every house label shares lblRashi_TappedGesture, so the handler has to work out
            // which house was tapped from the sender.
            var tap = new TapGestureRecognizer();
            tap.Tapped += lblRashi_TappedGesture;
            label.GestureRecognizers.Add(tap);
            // Adds the label to absolute, so absolute must already exist before this is called;
            // all twelve house labels are created after absolute and after the chart image, which
            // puts them above the image in drawing order.
            absolute.Children.Add(label);
            return label;
        }
    }
}
