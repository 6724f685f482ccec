/*
 * Shows a panchang page for the birth record held in clsAstroCalc.currentBirthdta, with the whole
 * view tree built in code. InitializeComponent runs first from the constructor and creates every
 * label, so setData can fill them. setData writes the birth details into the header, posts the
 * record as JSON to the panchang endpoint, and fills the result column from the reply. The appear
 * flag and the QuickShow ChangeData event decide when the data is fetched again.
 */
using System;
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using FFImageLoading.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PanchangDetails : ContentPage
    {
        private Grid mainGrid;
        private ScrollView mainscrollviwer;
        private StackLayout mainStack;
        private Label lblname;
        private Label lblBirthDate;
        private Label lblBirthPlace;
        private Label lblLatitude;
        private Label lblLongitude;
        private Label lblTimezone;
        private Label lblVikram;
        private Label lblSaka;
        private Label lblMonth;
        private Label lblPaksha;
        private Label lblSunsunrise;
        private Label lblMoonsunrise;
        private Label lblSunbirth;
        private Label lblMoonbirth;
        private Label lblTithisunrise;
        private Label lblTithiending;
        private Label lblTithibirth;
        private Label lblNaksunrise;
        private Label lblNakending;
        private Label lblNakbirth;
        private Label lblYogasunrise;
        private Label lblYogaending;
        private Label lblYogabirth;
        private Label lblKaransunrise;
        private Label lblKaranending;
        private Label lblKaranabirth;
        private StackLayout slLagna;
        private ActivityIndicator activity;
        private QuickShow Quickshow;

        private Style textStyle;
        private Style resultStyle;

        /// <summary>
        /// Set to true only after a reply has parsed and every result label is filled. While it
        /// stays false, each OnAppearing calls setData again.
        /// </summary>
        public bool appear = false;

        public PanchangDetails()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            if (!appear)
            {
                setData();
            }
        }

        /// <summary>
        /// Fills the header and the result column from panchang/getPanchangDetails for the loaded
        /// birth data. Each value is passed through the language table, as the shared text does.
        /// </summary>
        public void setData()
        {
            var bd = clsAstroCalc.currentBirthdta;
            // The indicator is stopped at the end of setData whether the request fails, parses, or
            // is swallowed as bad JSON.
            activity.IsRunning = true;
            lblname.Text = bd.Name;
            lblBirthDate.Text = clsLanguage.getDateofBirthString(bd.Date, bd.Month, bd.Year, bd.Hour, bd.Minutes, bd.Seconds, false);
            lblBirthPlace.Text = bd.Place + ", " + bd.City + ", " + bd.Country;
            lblLatitude.Text = bd.Lattitude;
            lblLongitude.Text = bd.Longitude;
            lblTimezone.Text = bd.TimeZone;

            // The selected language index goes in the query string, and the whole birth record is
            // serialized as the request body. The call is synchronous.
            string result = clsApi.PostApijson(clsSetting.panchang + "?lang=" + clsGen.getselectLangIndex().ToString(), JsonConvert.SerializeObject(bd), "http://astro.example/");
            // A first status element of "0" counts as failure. In that case no result label is
            // touched, the previous text stays, and appear stays false.
            if (clsApi.chkErrstatus(result)[0] != "0")
            {
                try
                {
                    JObject jsonObject = JObject.Parse(result);
                    lblVikram.Text = getValue(jsonObject, "Vikram_Samvat");
                    lblSaka.Text = getValue(jsonObject, "Saka_Samvat");
                    lblMonth.Text = getValue(jsonObject, "Month");
                    lblPaksha.Text = getValue(jsonObject, "Paksha");
                    lblSunsunrise.Text = getValue(jsonObject, "Sun_At_Sunrise");
                    lblMoonsunrise.Text = getValue(jsonObject, "Moon_At_Sunrise");
                    lblSunbirth.Text = getValue(jsonObject, "Sun_At_Birth");
                    lblMoonbirth.Text = getValue(jsonObject, "Moon_At_Birth");
                    lblTithisunrise.Text = getValue(jsonObject, "Tithi_At_Sunrise");
                    lblTithiending.Text = getValue(jsonObject, "Titi_Endign_Time");
                    lblTithibirth.Text = getValue(jsonObject, "Tithi_At_Birth");
                    lblNaksunrise.Text = getValue(jsonObject, "Nak_At_Sunrise");
                    lblNakending.Text = getValue(jsonObject, "Nak_Ending_Time");
                    lblNakbirth.Text = getValue(jsonObject, "Nak_At_Birth");
                    lblYogasunrise.Text = getValue(jsonObject, "Yoga_At_Sunrise");
                    lblYogaending.Text = getValue(jsonObject, "Yoga_Ending_Time");
                    lblYogabirth.Text = getValue(jsonObject, "Yoga_At_Birth");
                    lblKaransunrise.Text = getValue(jsonObject, "Karan_At_Sunrise");
                    lblKaranending.Text = getValue(jsonObject, "Karan_Ending_Time");
                    lblKaranabirth.Text = getValue(jsonObject, "Karan_At_Birth");
                    // This is the last statement in the try, so appear becomes true only when all
                    // twenty lookups succeed.
                    appear = true;
                }
                catch (JsonReaderException)
                {
                }
            }
            activity.IsRunning = false;
        }

        /// <summary>
        /// The key is used as a JSON path. If the key is missing, the token and the cast string are
        /// null, and that null goes to getLanguageString unchanged.
        /// </summary>
        private string getValue(JObject jsonObject, string key)
        {
            return clsLanguage.getLanguageString((string)jsonObject.SelectToken(key));
        }

        /// <summary>
        /// A QuickShow change reloads the page even when appear is already true, so new birth data
        /// replaces the shown values.
        /// </summary>
        private void Quickshow_ChangeData(object sender, EventArgs e)
        {
            setData();
        }

        /// <summary>
        /// Captions and results are two separate stacks in grid columns 0 and 1. Rows line up only
        /// by position, so each caption, result label and separator must be added in the same order
        /// on both sides. The separators' -5 margins stretch each rule toward the column gap. The
        /// header frame and slLagna start hidden. The activity indicator and QuickShow are added
        /// after the scroll view, so they are drawn over it in the same grid cell.
        /// </summary>
        private void InitializeComponent()
        {
            double mediumSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

            textStyle = new Style(typeof(Label));
            textStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = mediumSize });

            resultStyle = new Style(typeof(Label));
            resultStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = mediumSize });
            resultStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            resultStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            resultStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            resultStyle.Setters.Add(new Setter { Property = Element.ClassIdProperty, Value = "NA" });

            Resources = new ResourceDictionary();
            Resources.Add("lblText", textStyle);
            Resources.Add("lblResult", resultStyle);

            // Header card with the person's birth details
            lblname = new Label { Style = resultStyle, HeightRequest = 30, FontSize = 22 };
            var nameRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0)
            };
            nameRow.Children.Add(lblname);

            lblBirthDate = new Label { Style = resultStyle, HorizontalOptions = LayoutOptions.CenterAndExpand };

            lblBirthPlace = CreateResultLabel();
            var placeRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, -5, 0, 0)
            };
            placeRow.Children.Add(lblBirthPlace);

            lblLatitude = CreateResultLabel();
            lblLongitude = CreateResultLabel();
            lblTimezone = CreateResultLabel();
            var coordinatesRow = new StackLayout
            {
                Margin = new Thickness(0, -5, 0, 0),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            AddViews(coordinatesRow, lblLatitude, lblLongitude, lblTimezone);

            var headerStack = new StackLayout();
            AddViews(headerStack, nameRow, lblBirthDate, placeRow, coordinatesRow);

            var headerFrame = new Frame
            {
                HasShadow = true,
                CornerRadius = 15f,
                BorderColor = Color.LightGray,
                IsVisible = false,
                Content = headerStack
            };

            // Title row
            var titleRow = new StackLayout
            {
                HeightRequest = 40,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0)
            };
            titleRow.Children.Add(new CachedImage
            {
                Source = ImageSource.FromFile("panchang"),
                HeightRequest = 40
            });
            titleRow.Children.Add(new Label
            {
                Text = "Panchang",
                TextColor = Color.FromRgb(0, 104, 235),
                Margin = new Thickness(0),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            });

            // Left column: captions
            var captions = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            var captionSeparator = new Thickness(0, 0, -5, 0);
            AddCaptions(captions, "Vikram", "Saka", "Month", "Paksha");
            captions.Children.Add(CreateSeparator(captionSeparator));
            AddCaptions(captions, "Sun at Sunrise", "Moon at Sunrise", "Sun at Birth", "Moon at Birth");
            captions.Children.Add(CreateSeparator(captionSeparator));
            AddCaptions(captions, "Tithi at Sunrise", "Tithi Ending Time", "Tithi at Birth");
            captions.Children.Add(CreateSeparator(captionSeparator));
            AddCaptions(captions, "Nak at Sunrise", "Nak Ending Time", "Nak at Birth");
            captions.Children.Add(CreateSeparator(captionSeparator));
            AddCaptions(captions, "Yog at Sunrise", "Yog Ending Time", "Yog at Birth");
            captions.Children.Add(CreateSeparator(captionSeparator));
            AddCaptions(captions, "Karan at Sunrise", "Karan Ending Time", "Karan at Birth");

            // Right column: results
            lblVikram = CreateResultLabel();
            lblSaka = CreateResultLabel();
            lblMonth = CreateResultLabel();
            lblPaksha = CreateResultLabel();
            lblSunsunrise = CreateResultLabel();
            lblMoonsunrise = CreateResultLabel();
            lblSunbirth = CreateResultLabel();
            lblMoonbirth = CreateResultLabel();
            lblTithisunrise = CreateResultLabel();
            lblTithiending = CreateResultLabel();
            lblTithibirth = CreateResultLabel();
            lblNaksunrise = CreateResultLabel();
            lblNakending = CreateResultLabel();
            lblNakbirth = CreateResultLabel();
            lblYogasunrise = CreateResultLabel();
            lblYogaending = CreateResultLabel();
            lblYogabirth = CreateResultLabel();
            lblKaransunrise = CreateResultLabel();
            lblKaranending = CreateResultLabel();
            lblKaranabirth = CreateResultLabel();

            var results = new StackLayout();
            Grid.SetColumn(results, 1);
            var resultSeparator = new Thickness(-5, 0, 0, 0);
            AddViews(results, lblVikram, lblSaka, lblMonth, lblPaksha);
            results.Children.Add(CreateSeparator(resultSeparator));
            AddViews(results, lblSunsunrise, lblMoonsunrise, lblSunbirth, lblMoonbirth);
            results.Children.Add(CreateSeparator(resultSeparator));
            AddViews(results, lblTithisunrise, lblTithiending, lblTithibirth);
            results.Children.Add(CreateSeparator(resultSeparator));
            AddViews(results, lblNaksunrise, lblNakending, lblNakbirth);
            results.Children.Add(CreateSeparator(resultSeparator));
            AddViews(results, lblYogasunrise, lblYogaending, lblYogabirth);
            results.Children.Add(CreateSeparator(resultSeparator));
            AddViews(results, lblKaransunrise, lblKaranending, lblKaranabirth);

            var detailsGrid = new Grid();
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition());
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition());
            detailsGrid.Children.Add(captions);
            detailsGrid.Children.Add(results);

            slLagna = new StackLayout { HeightRequest = 100, IsVisible = false };

            mainStack = new StackLayout
            {
                Margin = new Thickness(15, 10),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            AddViews(mainStack, headerFrame, titleRow, detailsGrid, slLagna);

            mainscrollviwer = new ScrollView
            {
                Margin = new Thickness(0),
                Content = mainStack
            };

            activity = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            Quickshow = new QuickShow
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 10, 20)
            };
            Quickshow.ChangeData += Quickshow_ChangeData;

            mainGrid = new Grid();
            mainGrid.Children.Add(mainscrollviwer);
            mainGrid.Children.Add(activity);
            mainGrid.Children.Add(Quickshow);

            Content = mainGrid;
        }

        private Label CreateResultLabel()
        {
            return new Label { Style = resultStyle };
        }

        /// <summary>
        /// Each caption string becomes one label with textStyle, in the order given.
        /// </summary>
        private void AddCaptions(StackLayout layout, params string[] captions)
        {
            foreach (string caption in captions)
            {
                layout.Children.Add(new Label { Text = caption, Style = textStyle });
            }
        }

        private static BoxView CreateSeparator(Thickness margin)
        {
            return new BoxView
            {
                HeightRequest = 1,
                Color = Color.LightSlateGray,
                Margin = margin,
                HorizontalOptions = LayoutOptions.Fill
            };
        }

        /// <summary>
        /// Views are appended in argument order, and that order is the on-screen order.
        /// </summary>
        private static void AddViews(StackLayout layout, params View[] views)
        {
            foreach (View view in views)
            {
                layout.Children.Add(view);
            }
        }
    }
}
