/*
 * Builds the match page's whole interface in code: a scrolling form with two matching person cards
 * and a Submit button. Each card holds a name, a gender radio pair, date/month/year buttons, a
 * time picker, place and coordinate entries, a Search Place button and New/Open/Save actions.
 * Static helpers create the repeated controls, so both cards share one look and each control gets
 * the handler passed in. The scroll view and six hidden date, month and year picker overlays share
 * one Grid cell, so an overlay that becomes visible draws over the form.
 */
using FFImageLoading.Forms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    public partial class match : ContentPage
    {
        private StackLayout stkTitle;
        private Grid mainGrid;
        private Entry EntMName;
        private RadioButton rbtnMale1;
        private Label lblMale1;
        private RadioButton rbtnFemale1;
        private Label lblFemale1;
        private Button btnDateMale;
        private Button btnMonthMale;
        private Button btnyearMale;
        private TimePicker Mtime;
        private Entry EntMPlace;
        private Entry entLattMale;
        private Entry entLongMale;
        private Entry entTimezoneMale;
        private Button btnSearchPlaceMale;
        private Label lblNew1;
        private Label lblOpen1;
        private Label lblSave1;
        private Entry EntFName;
        private RadioButton rbtnMale2;
        private Label lblMale2;
        private RadioButton rbtnFemale2;
        private Label lblFemale2;
        private Button btnDateFemale;
        private Button btnMonthFemale;
        private Button btnyearFemale;
        private TimePicker Ftime;
        private Entry EntFPlace;
        private Entry entLattFemale;
        private Entry entLongFemale;
        private Entry entTimezoneFemale;
        private Button btnSearchPlaceFemale;
        private Label lblNew2;
        private Label lblOpen2;
        private Label lblSave2;
        /// <summary>
        /// Picker overlays, one date, month and year set per person; each is created hidden and
        /// centered in mainGrid above the form, and reports picks through the events wired in
        /// InitializeComponent.
        /// </summary>
        private DateTimePicker.Date dateviewMale;
        private DateTimePicker.Month MonthviewMale;
        private DateTimePicker.Year yearviewMale;
        private DateTimePicker.Date dateviewFemale;
        private DateTimePicker.Month MonthviewFemale;
        private DateTimePicker.Year yearviewFemale;

        /// <summary>
        /// mainGrid gets the scroll view first and the overlays after it; with no row or column
        /// definitions all children share one cell and later ones draw above earlier ones, so
        /// adding the scroll view last would cover the overlays.
        /// </summary>
        private void InitializeComponent()
        {
            var gapStyle = new Style(typeof(Label));
            gapStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 10) });

            var gapGridStyle = new Style(typeof(Grid));
            gapGridStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 0, 0, 10) });

            var submitStyle = new Style(typeof(Button));
            submitStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#0194f4") });
            submitStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Button)) });
            submitStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            submitStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            submitStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 15, 0, 10) });
            submitStyle.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = 40 });

            Resources = new ResourceDictionary
            {
                { "gap", gapStyle },
                { "gapgrid", gapGridStyle },
                { "btnSubmit", submitStyle }
            };

            Title = "Match Making";
            Appearing += ContentPage_Appearing;

            // Navigation bar title
            var homeTap = new TapGestureRecognizer();
            homeTap.Tapped += imgHome_Tapped;
            var imgHome = new Image
            {
                HeightRequest = 25,
                WidthRequest = 25,
                Source = "home_White.png",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 10, 0)
            };
            imgHome.GestureRecognizers.Add(homeTap);

            stkTitle = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new Label
                    {
                        Text = "Match Making",
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        TextColor = Color.White,
                        FontSize = Device.GetNamedSize(NamedSize.Subtitle, typeof(Label))
                    },
                    imgHome
                }
            };
            NavigationPage.SetTitleView(this, stkTitle);

            // First person
            EntMName = new Entry
            {
                Placeholder = "Full Name",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = gapStyle,
                Keyboard = Keyboard.Text
            };
            rbtnMale1 = new RadioButton
            {
                GroupName = "gennder1",
                IsChecked = true,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(RadioButton))
            };
            lblMale1 = CreateGenderLabel("Male");
            rbtnFemale1 = new RadioButton
            {
                GroupName = "gennder1",
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(RadioButton))
            };
            lblFemale1 = CreateGenderLabel("Female");

            btnDateMale = CreateDatePartButton("Date", btnDate_ClickedMale);
            btnMonthMale = CreateDatePartButton("Month", btnMonth_ClickedMale);
            btnyearMale = CreateDatePartButton("Year", btnyear_ClickedMale);
            Mtime = new TimePicker { HorizontalOptions = LayoutOptions.FillAndExpand };

            EntMPlace = new Entry { Placeholder = "Place", Text = "Delhi, India" };
            entLattMale = CreateCoordinateEntry("28.40N", "Lattitude");
            entLongMale = CreateCoordinateEntry("77.13E", "Longitude");
            entTimezoneMale = CreateCoordinateEntry("5.30", "Timezone");

            btnSearchPlaceMale = CreateSearchPlaceButton(btnSearchPlaceMale_Clicked);

            lblNew1 = CreateActionCaption("New");
            lblOpen1 = CreateActionCaption("Open");
            lblSave1 = CreateActionCaption("Save");

            var firstPersonFrame = new Frame
            {
                HasShadow = true,
                BorderColor = Color.DeepSkyBlue,
                Padding = new Thickness(25),
                Margin = new Thickness(0),
                Content = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { EntMName, rbtnMale1, lblMale1, rbtnFemale1, lblFemale1 }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                CreateDatePart("Date", btnDateMale, 50),
                                CreateDatePart("Month", btnMonthMale, 50),
                                CreateDatePart("Year", btnyearMale, 80),
                                Mtime
                            }
                        },
                        EntMPlace,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { entLattMale, entLongMale, entTimezoneMale }
                        },
                        btnSearchPlaceMale,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Margin = new Thickness(0, 10, 0, 0),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                CreateFileAction("new_icon.png", lblNew1, tapNew_Tapped, false),
                                CreateFileAction("open_file.png", lblOpen1, tapOpen1_Tapped, false),
                                CreateFileAction("saveicon.png", lblSave1, tapSave1_Tapped, true)
                            }
                        }
                    }
                }
            };

            // Second person
            EntFName = new Entry
            {
                Placeholder = "Full Name",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Style = gapStyle,
                Keyboard = Keyboard.Text
            };
            rbtnMale2 = new RadioButton
            {
                GroupName = "gennder2",
                IsChecked = true,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(RadioButton))
            };
            lblMale2 = CreateGenderLabel("Male");
            rbtnFemale2 = new RadioButton
            {
                GroupName = "gennder2",
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(RadioButton))
            };
            lblFemale2 = CreateGenderLabel("Female");

            btnDateFemale = CreateDatePartButton("Date", btnDate_ClickedFemale);
            btnMonthFemale = CreateDatePartButton("Month", btnMonth_ClickedFemale);
            btnyearFemale = CreateDatePartButton("Year", btnyear_ClickedFemale);
            Ftime = new TimePicker();
            Grid.SetColumn(Ftime, 1);

            EntFPlace = new Entry { Placeholder = "Place", Text = "Delhi, India" };
            entLattFemale = CreateCoordinateEntry("28.40N", "Lattitude");
            entLongFemale = CreateCoordinateEntry("77.13E", "Longitude");
            entTimezoneFemale = CreateCoordinateEntry("5.30", "Timezone");

            btnSearchPlaceFemale = CreateSearchPlaceButton(btnSearchPlaceFemale_Clicked);

            lblNew2 = CreateActionCaption("New");
            lblOpen2 = CreateActionCaption("Open");
            lblSave2 = CreateActionCaption("Save");

            var femaleMonthPart = new StackLayout
            {
                Children =
                {
                    new Label { Text = "Month", HorizontalOptions = LayoutOptions.CenterAndExpand },
                    btnMonthFemale
                }
            };

            var secondPersonFrame = new Frame
            {
                HasShadow = true,
                BorderColor = Color.DeepSkyBlue,
                Padding = new Thickness(25),
                Margin = new Thickness(0),
                Content = new StackLayout
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { EntFName, rbtnMale2, lblMale2, rbtnFemale2, lblFemale2 }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                CreateDatePart("Date", btnDateFemale, 50),
                                femaleMonthPart,
                                CreateDatePart("Year", btnyearFemale, 80),
                                Ftime
                            }
                        },
                        EntFPlace,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Children = { entLattFemale, entLongFemale, entTimezoneFemale }
                        },
                        btnSearchPlaceFemale,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Margin = new Thickness(0, 10, 0, 0),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children =
                            {
                                CreateFileAction("new_icon.png", lblNew2, tapNew2_Tapped, false),
                                CreateFileAction("open_file.png", lblOpen2, tapOpen2_Tapped, false),
                                CreateFileAction("saveicon.png", lblSave2, tapSave2_Tapped, true)
                            }
                        }
                    }
                }
            };

            var btnSubmit = new Button { Text = "Submit", Style = submitStyle };
            btnSubmit.Clicked += btnSubmit_Click;

            var scroll = new ScrollView
            {
                Content = new StackLayout
                {
                    Spacing = 20,
                    Margin = new Thickness(25),
                    Children =
                    {
                        new Label
                        {
                            Text = "First Person",
                            FontAttributes = FontAttributes.Bold,
                            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                            TextColor = Color.DeepSkyBlue,
                            Margin = new Thickness(0)
                        },
                        firstPersonFrame,
                        new Label
                        {
                            Text = "Second Person",
                            FontAttributes = FontAttributes.Bold,
                            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                            TextColor = Color.HotPink,
                            Margin = new Thickness(0)
                        },
                        secondPersonFrame,
                        btnSubmit
                    }
                }
            };

            // Date, month and year picker overlays
            dateviewMale = new DateTimePicker.Date
            {
                Margin = new Thickness(40, 50),
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            dateviewMale.btnDateChange += dateview_btnDateChangeMale;
            dateviewMale.btnNextChange += dateview_btnNextChangeMale;

            MonthviewMale = new DateTimePicker.Month
            {
                Margin = new Thickness(40, 50),
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            MonthviewMale.btnNextChange += Monthview_btnNextChangeMale;
            MonthviewMale.btnPreviousChange += Monthview_btnPreviousChangeMale;
            MonthviewMale.btnMonthChange += Monthview_btnMonthChangeMale;

            yearviewMale = new DateTimePicker.Year
            {
                Margin = new Thickness(20, 50),
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            yearviewMale.btnNextChange += yearview_btnNextChangeMale;
            yearviewMale.btnYearChange += yearview_btnYearChangeMale;
            yearviewMale.btnPreviousChange += yearview_btnPreviousChangeMale;

            dateviewFemale = new DateTimePicker.Date
            {
                Margin = new Thickness(40, 50),
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            dateviewFemale.btnDateChange += dateview_btnDateChangeFemale;
            dateviewFemale.btnNextChange += dateview_btnNextChangeFemale;

            MonthviewFemale = new DateTimePicker.Month
            {
                Margin = new Thickness(40, 50),
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            MonthviewFemale.btnNextChange += Monthview_btnNextChangeFemale;
            MonthviewFemale.btnPreviousChange += Monthview_btnPreviousChangeFemale;
            MonthviewFemale.btnMonthChange += Monthview_btnMonthChangeFemale;

            yearviewFemale = new DateTimePicker.Year
            {
                Margin = new Thickness(20, 50),
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            yearviewFemale.btnNextChange += yearview_btnNextChangeFemale;
            yearviewFemale.btnYearChange += yearview_btnYearChangeFemale;
            yearviewFemale.btnPreviousChange += yearview_btnPreviousChangeFemale;

            mainGrid = new Grid();
            mainGrid.Children.Add(scroll);
            mainGrid.Children.Add(dateviewMale);
            mainGrid.Children.Add(MonthviewMale);
            mainGrid.Children.Add(yearviewMale);
            mainGrid.Children.Add(dateviewFemale);
            mainGrid.Children.Add(MonthviewFemale);
            mainGrid.Children.Add(yearviewFemale);

            Content = mainGrid;
        }

        private static Label CreateGenderLabel(string text)
        {
            // The negative left margin pulls the caption back toward the radio button placed just
            // before it in the row.
            return new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(-10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
        }

        private static Button CreateDatePartButton(string bindingPath, EventHandler clicked)
        {
            var button = new Button
            {
                BackgroundColor = Color.LightBlue,
                FontSize = 18
            };
            // The caption comes only from binding the given path (Date, Month or Year) against the
            // inherited BindingContext, so the button shows whatever that property holds rather
            // than fixed text.
            button.SetBinding(Button.TextProperty, bindingPath);
            button.Clicked += clicked;
            return button;
        }

        /// <summary>
        /// widthRequest sets the column width: callers pass 50 for date and month and 80 for the
        /// wider year.
        /// </summary>
        private static StackLayout CreateDatePart(string caption, Button button, double widthRequest)
        {
            return new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = widthRequest,
                Children =
                {
                    new Label { Text = caption, HorizontalOptions = LayoutOptions.CenterAndExpand },
                    button
                }
            };
        }

        /// <summary>
        /// Callers prefill coordinates and time offset as text matching the default Delhi place.
        /// </summary>
        private static Entry CreateCoordinateEntry(string text, string placeholder)
        {
            return new Entry
            {
                Text = text,
                Placeholder = placeholder,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
        }

        private static Button CreateSearchPlaceButton(EventHandler clicked)
        {
            var button = new Button
            {
                Text = "Search Place",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 10,
                TextColor = Color.White,
                Background = new SolidColorBrush(Color.FromHex("#0194f4"))
            };
            button.Clicked += clicked;
            return button;
        }

        private static Label CreateActionCaption(string text)
        {
            // The top margin of -10 tucks the caption up against the 30-unit icon above it.
            return new Label
            {
                Text = text,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, -10, 0, 0)
            };
        }

        private static StackLayout CreateFileAction(string icon, Label caption, EventHandler tapped, bool transparentIcon)
        {
            // The recognizer goes on the enclosing stack rather than the image, so tapping either
            // the icon or its caption fires the handler.
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;

            var image = new CachedImage
            {
                Source = icon,
                HeightRequest = 30,
                WidthRequest = 30
            };
            // Only the Save actions pass true here.
            if (transparentIcon)
            {
                image.Background = new SolidColorBrush(Color.Transparent);
            }

            var stack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Children = { image, caption }
            };
            stack.GestureRecognizers.Add(tap);
            return stack;
        }
    }
}
