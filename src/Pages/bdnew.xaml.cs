using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using torsaTro.Render;
using torsaTro.DateTimePicker;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class bdnew : ContentPage
    {
        private Grid maingrid;
        private RenderEntry entName;
        private RadioButton rbtnMale;
        private Label lblMale;
        private RadioButton rbtnFemale;
        private Label lblFemale;
        private Label lblDate;
        private Button btnDate;
        private Label lblMonth;
        private Button btnMonth;
        private Label lblYear;
        private Button btnyear;
        private Label lblHour;
        private Button btnHour;
        private Label lblMinutes;
        private Button btnMinutes;
        private Label lblSeconds;
        private Button btnSeconds;
        private Button btnSearchPlace;
        private Label lblLatt;
        private RenderEntry entLatt1;
        private RenderEntry entLatt2;
        private Picker pkrLattSign;
        private Label lblLong;
        private RenderEntry entLongt1;
        private RenderEntry entLong2;
        private Picker pkrLongSign;
        /// <summary>
        /// The zone column is created hidden, so these zone controls are never visible unless it is
        /// shown.
        /// </summary>
        private Label lblZone;
        private RenderEntry entZone1;
        private RenderEntry entZone2;
        private Picker pkrzonesign;
        private Picker pkrWarSign;
        private Picker pkrWtHours;
        private Picker pkrWtMin;
        private Label lblLang;
        private Picker PkrLang;
        private Picker pkrAyan;
        private Label lblNew;
        private Label lblOpen;
        private Label lblSave;
        private StackLayout stkRecent;
        private Label lblRecentTorsatro;
        private ListView lstviewRecent;
        /// <summary>
        /// These pickers start hidden and sit over the form when shown. Their events set the date
        /// and time values.
        /// </summary>
        private Date dateview;
        private Month Monthview;
        private Year yearview;
        private Hour hourview;
        private Minutes minutesview;
        private Seconds secondsview;
        /// <summary>
        /// This is added as maingrid's last child, so it draws above every overlay.
        /// </summary>
        private ActivityIndicator activity;

        /// <summary>
        /// Builds the whole page in code. The picker overlays and the activity indicator are added
        /// to maingrid after the form, so they share its single cell and draw on top of it.
        /// </summary>
        private void InitializeComponent()
        {
            Appearing += ContentPage_Appearing;

            // Title bar
            var titleView = new StackLayout { Orientation = StackOrientation.Horizontal };
            titleView.Children.Add(new Label
            {
                Text = "Enter Birth Data",
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand
            });
            var imgHome = new CachedImage
            {
                HeightRequest = 25,
                WidthRequest = 25,
                Source = "home_White.png",
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 10, 0)
            };
            var homeTap = new TapGestureRecognizer();
            homeTap.Tapped += imgHome_Tapped;
            imgHome.GestureRecognizers.Add(homeTap);
            titleView.Children.Add(imgHome);
            NavigationPage.SetTitleView(this, titleView);

            var mainStack = new StackLayout();

            // Name and gender
            var nameRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            nameRow.Children.Add(new CachedImage { Source = "user.png", HeightRequest = 30, WidthRequest = 30 });
            entName = new RenderEntry { Placeholder = "Enter Name", ReturnType = ReturnType.Next };
            nameRow.Children.Add(new Frame
            {
                Padding = new Thickness(0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = entName
            });
            rbtnMale = new RadioButton
            {
                GroupName = "gennder",
                IsChecked = true,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(RadioButton))
            };
            nameRow.Children.Add(rbtnMale);
            lblMale = new Label
            {
                Text = "Male",
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(-10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            nameRow.Children.Add(lblMale);
            rbtnFemale = new RadioButton
            {
                GroupName = "gennder",
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(RadioButton))
            };
            nameRow.Children.Add(rbtnFemale);
            lblFemale = new Label
            {
                Text = "Female",
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(-10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            nameRow.Children.Add(lblFemale);
            mainStack.Children.Add(nameRow);

            // Date and time
            StackLayout DateColumn(double width, Label label, Button button, string path, EventHandler clicked)
            {
                label.HorizontalOptions = LayoutOptions.CenterAndExpand;
                button.SetBinding(Button.TextProperty, path);
                button.BackgroundColor = Color.LightBlue;
                button.FontSize = 18;
                button.Clicked += clicked;
                var column = new StackLayout { HorizontalOptions = LayoutOptions.Center, WidthRequest = width };
                column.Children.Add(label);
                column.Children.Add(button);
                return column;
            }

            var dateRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            dateRow.Children.Add(new CachedImage { Source = "cal.png", HeightRequest = 30, WidthRequest = 30 });
            var dateColumns = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, 0, 0, 0) };
            lblDate = new Label { Text = "Date" };
            btnDate = new Button();
            dateColumns.Children.Add(DateColumn(45, lblDate, btnDate, "Date", btnDate_Clicked));
            lblMonth = new Label { Text = "Month" };
            btnMonth = new Button();
            dateColumns.Children.Add(DateColumn(45, lblMonth, btnMonth, "Month", btnMonth_Clicked));
            lblYear = new Label { Text = "Year" };
            btnyear = new Button();
            dateColumns.Children.Add(DateColumn(70, lblYear, btnyear, "Year", btnyear_Clicked));
            lblHour = new Label { Text = "Hour" };
            btnHour = new Button();
            dateColumns.Children.Add(DateColumn(45, lblHour, btnHour, "Hour", btnHour_Clicked));
            lblMinutes = new Label { Text = "Minutes" };
            btnMinutes = new Button();
            dateColumns.Children.Add(DateColumn(55, lblMinutes, btnMinutes, "Minutes", btnMinutes_Clicked));
            lblSeconds = new Label { Text = "Seconds" };
            btnSeconds = new Button();
            dateColumns.Children.Add(DateColumn(55, lblSeconds, btnSeconds, "Seconds", btnSeconds_Clicked));
            dateRow.Children.Add(dateColumns);
            mainStack.Children.Add(dateRow);

            // Place
            var placeRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 10, 0)
            };
            placeRow.Children.Add(new CachedImage
            {
                Source = "loc.png",
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30,
                WidthRequest = 30
            });
            btnSearchPlace = new Button
            {
                Text = "Search Place",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 10,
                Padding = new Thickness(0),
                TextColor = Color.White,
                Background = new SolidColorBrush(Color.FromHex("#0194f4"))
            };
            btnSearchPlace.Clicked += btnSearchPlace_Clicked;
            placeRow.Children.Add(btnSearchPlace);
            var btnCurrentLocation = new Button
            {
                Text = "Current Location",
                CornerRadius = 10,
                FontSize = 10,
                TextColor = Color.White,
                Background = new SolidColorBrush(Color.FromHex("#0194f4"))
            };
            btnCurrentLocation.Clicked += getCurrentLocation_Click;
            placeRow.Children.Add(btnCurrentLocation);
            mainStack.Children.Add(placeRow);

            // Latitude, longitude and zone
            RenderEntry CoordinateEntry()
            {
                return new RenderEntry { HorizontalTextAlignment = TextAlignment.Center, MaxLength = 3, WidthRequest = 40 };
            }

            Picker SignPicker(string first, string second)
            {
                var picker = new Picker { WidthRequest = 25, HorizontalTextAlignment = TextAlignment.Center };
                picker.Items.Add(first);
                picker.Items.Add(second);
                return picker;
            }

            var coordinatesRow = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, 0, 0, 0) };

            var latitudeColumn = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            lblLatt = new Label { Text = "Latitude", HorizontalOptions = LayoutOptions.CenterAndExpand };
            latitudeColumn.Children.Add(lblLatt);
            var latitudeFields = new StackLayout { Orientation = StackOrientation.Horizontal };
            entLatt1 = CoordinateEntry();
            latitudeFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = entLatt1
            });
            entLatt2 = CoordinateEntry();
            latitudeFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(-5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = entLatt2
            });
            pkrLattSign = SignPicker("N", "S");
            latitudeFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(-5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = pkrLattSign
            });
            latitudeColumn.Children.Add(latitudeFields);
            coordinatesRow.Children.Add(latitudeColumn);

            var longitudeColumn = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            lblLong = new Label { Text = "Longitude", HorizontalOptions = LayoutOptions.CenterAndExpand };
            longitudeColumn.Children.Add(lblLong);
            var longitudeFields = new StackLayout { Orientation = StackOrientation.Horizontal };
            entLongt1 = CoordinateEntry();
            longitudeFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = entLongt1
            });
            entLong2 = CoordinateEntry();
            longitudeFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(-5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = entLong2
            });
            pkrLongSign = SignPicker("E", "W");
            longitudeFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(-5, 0, 0, 0),
                BorderColor = Color.LightGray,
                Content = pkrLongSign
            });
            longitudeColumn.Children.Add(longitudeFields);
            coordinatesRow.Children.Add(longitudeColumn);

            var zoneColumn = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, IsVisible = false };
            lblZone = new Label { Text = "Zone", HorizontalOptions = LayoutOptions.CenterAndExpand };
            zoneColumn.Children.Add(lblZone);
            var zoneFields = new StackLayout { Orientation = StackOrientation.Horizontal };
            entZone1 = CoordinateEntry();
            zoneFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = entZone1
            });
            entZone2 = CoordinateEntry();
            zoneFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(-5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = entZone2
            });
            pkrzonesign = SignPicker("E", "W");
            zoneFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(-5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = pkrzonesign
            });
            zoneColumn.Children.Add(zoneFields);
            coordinatesRow.Children.Add(zoneColumn);
            mainStack.Children.Add(coordinatesRow);

            // Settings and actions
            var settingsStack = new StackLayout();
            var optionsStack = new StackLayout { Margin = new Thickness(0, 5, 0, 0) };

            StackLayout FramedPicker(Picker picker)
            {
                var holder = new StackLayout();
                holder.Children.Add(new Frame
                {
                    Padding = new Thickness(0, 1),
                    HasShadow = true,
                    BorderColor = Color.LightGray,
                    Content = picker
                });
                return holder;
            }

            var warRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 5, 10, 0)
            };
            warRow.Children.Add(new Label { Text = "DST/War", VerticalOptions = LayoutOptions.Center });
            pkrWarSign = new Picker
            {
                SelectedIndex = 0,
                WidthRequest = 50,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };
            pkrWarSign.Items.Add("+");
            pkrWarSign.Items.Add("-");
            warRow.Children.Add(FramedPicker(pkrWarSign));
            pkrWtHours = new Picker
            {
                SelectedIndex = 0,
                WidthRequest = 50,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };
            pkrWtHours.SelectedIndexChanged += PkrChartStyle_SelectedIndexChanged;
            warRow.Children.Add(FramedPicker(pkrWtHours));
            pkrWtMin = new Picker
            {
                SelectedIndex = 0,
                WidthRequest = 50,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };
            pkrWtMin.SelectedIndexChanged += PkrChartStyle_SelectedIndexChanged;
            warRow.Children.Add(FramedPicker(pkrWtMin));
            var btnTransitPlace = new Button
            {
                Text = "Transit Place",
                HeightRequest = 30,
                CornerRadius = 10,
                FontSize = 10,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#0194F4"),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            btnTransitPlace.Clicked += Button_Clicked;
            warRow.Children.Add(btnTransitPlace);
            optionsStack.Children.Add(warRow);

            var languageRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0, 10, 5)
            };
            var languageColumn = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            lblLang = new Label { Text = "Language", HorizontalOptions = LayoutOptions.CenterAndExpand };
            languageColumn.Children.Add(lblLang);
            PkrLang = new Picker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };
            PkrLang.SelectedIndexChanged += PkrLang_SelectedIndexChanged;
            PkrLang.SelectedIndex = 0;
            PkrLang.WidthRequest = 80;
            PkrLang.Items.Add("English");
            PkrLang.Items.Add("Hindi");
            languageColumn.Children.Add(new Frame
            {
                Padding = new Thickness(0, 1),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = PkrLang
            });
            languageRow.Children.Add(languageColumn);

            var ayanamsaColumn = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            ayanamsaColumn.Children.Add(new Label { Text = "Ayanamasa", HorizontalOptions = LayoutOptions.CenterAndExpand });
            pkrAyan = new Picker
            {
                SelectedIndex = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };
            pkrAyan.SelectedIndexChanged += PkrAyan_SelectedIndexChanged;
            pkrAyan.Items.Add("NC Lahiri");
            pkrAyan.Items.Add("Sri Sanatan");
            pkrAyan.Items.Add("KP I");
            pkrAyan.Items.Add("KP II");
            pkrAyan.Items.Add("BV Raman");
            pkrAyan.Items.Add("Manu");
            pkrAyan.Items.Add("Sayan");
            pkrAyan.Items.Add("SPS");
            ayanamsaColumn.Children.Add(new Frame
            {
                Padding = new Thickness(0, 1),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = pkrAyan
            });
            languageRow.Children.Add(ayanamsaColumn);
            optionsStack.Children.Add(languageRow);
            settingsStack.Children.Add(optionsStack);

            settingsStack.Children.Add(new BoxView { HeightRequest = 1, Color = Color.LightGray });

            StackLayout ActionItem(string icon, Label caption, EventHandler tapped)
            {
                var item = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                item.GestureRecognizers.Add(tap);
                item.Children.Add(new CachedImage { Source = icon, HeightRequest = 30, WidthRequest = 30 });
                caption.VerticalOptions = LayoutOptions.Center;
                caption.HorizontalTextAlignment = TextAlignment.Center;
                caption.Margin = new Thickness(0, -10, 0, 0);
                item.Children.Add(caption);
                return item;
            }

            var actionsRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            lblNew = new Label { Text = "New" };
            actionsRow.Children.Add(ActionItem("new_icon.png", lblNew, newbd_Tapped));
            lblOpen = new Label { Text = "Open" };
            actionsRow.Children.Add(ActionItem("open_file.png", lblOpen, openButton_Tapped));

            var saveItem = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            var saveTap = new TapGestureRecognizer();
            saveTap.Tapped += saveButton_Tapped;
            saveItem.GestureRecognizers.Add(saveTap);
            saveItem.Children.Add(new CachedImage
            {
                Source = "saveicon.png",
                HeightRequest = 30,
                WidthRequest = 30,
                Background = new SolidColorBrush(Color.Transparent)
            });
            lblSave = new Label
            {
                Text = "Save",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, -10, 0, 0)
            };
            saveItem.Children.Add(lblSave);
            actionsRow.Children.Add(saveItem);

            var showItem = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(-10, 0, 0, 0)
            };
            var showTap = new TapGestureRecognizer();
            showTap.Tapped += showKundli_Tapped;
            showItem.GestureRecognizers.Add(showTap);
            showItem.Children.Add(new CachedImage
            {
                Source = "kundicon.png",
                HeightRequest = 30,
                Aspect = Aspect.Fill,
                WidthRequest = 50
            });
            showItem.Children.Add(new Label
            {
                Text = "Show",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, -10, 0, 0)
            });
            actionsRow.Children.Add(showItem);
            settingsStack.Children.Add(actionsRow);

            settingsStack.Children.Add(new BoxView { HeightRequest = 1, Color = Color.LightGray });
            mainStack.Children.Add(settingsStack);

            // Recent birth data
            stkRecent = new StackLayout { Margin = new Thickness(10, 0, 0, 0) };
            var recentHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
            lblRecentTorsatro = new Label
            {
                Text = "Recent Torsatro:",
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Blue,
                TextDecorations = TextDecorations.Underline
            };
            recentHeader.Children.Add(lblRecentTorsatro);
            stkRecent.Children.Add(recentHeader);
            lstviewRecent = new ListView { HeightRequest = 100 };
            lstviewRecent.ItemSelected += lstviewRecent_ItemSelected;
            stkRecent.Children.Add(lstviewRecent);
            mainStack.Children.Add(stkRecent);

            maingrid = new Grid
            {
                Margin = new Thickness(0, 20, 0, 0),
                Padding = new Thickness(5, 0)
            };
            maingrid.Children.Add(mainStack);

            // Date and time pickers shown over the form
            dateview = new Date { Margin = new Thickness(40, 50) };
            dateview.btnDateChange += dateview_btnDateChange;
            dateview.btnClose += dateview_btnClose;
            dateview.btnNextChange += dateview_btnNextChange;
            dateview.IsVisible = false;
            dateview.HorizontalOptions = LayoutOptions.Center;
            dateview.VerticalOptions = LayoutOptions.Center;
            maingrid.Children.Add(dateview);

            Monthview = new Month { Margin = new Thickness(40, 50), IsVisible = false };
            Monthview.btnClose += Monthview_btnClose;
            Monthview.HorizontalOptions = LayoutOptions.Center;
            Monthview.btnNextChange += Monthview_btnNextChange;
            Monthview.btnPreviousChange += Monthview_btnPreviousChange;
            Monthview.btnMonthChange += Monthview_btnMonthChange;
            Monthview.VerticalOptions = LayoutOptions.Center;
            maingrid.Children.Add(Monthview);

            yearview = new Year { Margin = new Thickness(20, 50) };
            yearview.btnClose += yearview_btnClose;
            yearview.IsVisible = false;
            yearview.HorizontalOptions = LayoutOptions.Center;
            yearview.btnNextChange += yearview_btnNextChange;
            yearview.btnYearChange += yearview_btnYearChange;
            yearview.btnPreviousChange += yearview_btnPreviousChange;
            yearview.VerticalOptions = LayoutOptions.Center;
            maingrid.Children.Add(yearview);

            hourview = new Hour
            {
                Margin = new Thickness(40, 50),
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            hourview.btnHourChange += hourview_btnHourChange;
            hourview.btnClose += hourview_btnClose;
            hourview.btnNextChange += hourview_btnNextChange;
            hourview.btnPreviousChange += hourview_btnPreviousChange;
            maingrid.Children.Add(hourview);

            minutesview = new Minutes
            {
                Margin = new Thickness(40, 50),
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center
            };
            minutesview.btnNextChange += minutesview_btnNextChange;
            minutesview.btnClose += minutesview_btnClose;
            minutesview.btnPreviousChange += minutesview_btnPreviousChange;
            minutesview.btnMinutes += minutesview_btnMinutes;
            minutesview.VerticalOptions = LayoutOptions.Center;
            maingrid.Children.Add(minutesview);

            secondsview = new Seconds { Margin = new Thickness(20, 50) };
            secondsview.btnClose += secondsview_btnClose;
            secondsview.IsVisible = false;
            secondsview.HorizontalOptions = LayoutOptions.Center;
            secondsview.btnPreviousChange += secondsview_btnPreviousChange;
            secondsview.VerticalOptions = LayoutOptions.Center;
            secondsview.btnSeconds += secondsview_btnSeconds;
            maingrid.Children.Add(secondsview);

            activity = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            maingrid.Children.Add(activity);

            Content = new ScrollView { Content = maingrid };
        }
    }
}
