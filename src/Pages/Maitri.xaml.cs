/*
 * Shows three 9-by-9 planet relationship tables, one per grid, fetched from a remote service for
 * the birth data saved in the application properties. Each grid gets a header row and a header
 * column of planet names, then data cells. The relationship words returned by the service are
 * replaced with localized words. OnAppearing fills the localized words and builds the headers only
 * on the first online appearance. setData can then be rerun to clear and refill the data cells
 * while the headers stay.
 */
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Maitri : ContentPage
    {
        /// <summary>
        /// Set by setData, so headers are built and data fetched once per page instance, not on
        /// each later appearance.
        /// </summary>
        public bool appear = false;
        /// <summary>
        /// Localized words for the relationship keys, in the order Mitra, Shatru, Ati-Shatru,
        /// Ati-Mitra, Sam; filled in OnAppearing before any label is created.
        /// </summary>
        private string[] arrmaitri = new string[5];
        /// <summary>
        /// Holds three tables; setData reads indices 0 to 2, and rows and columns 1 to 9 of each.
        /// </summary>
        private List<string[, ]> lstres = new List<string[, ]>();
        torsaTro.Models.torsatro bd = new Models.torsatro();

        public Maitri()
        {
            InitializeComponent();
            string s = " " + Gen_Classes.clsLanguage.getLanguageString("Maitri");
            lbl3.Text = Gen_Classes.clsLanguage.getLanguageString("Panchda") + s;
            lbl2.Text = Gen_Classes.clsLanguage.getLanguageString("Tatkalik") + s;
            lbl1.Text = Gen_Classes.clsLanguage.getLanguageString("Naisargik") + s;
            Gen_Classes.clsGen.CurrentPage = "Maitri";
        }

        private void CreateGrid()
        {
            // The blank corner cell at column 0, row 0 of each grid.
            SetLabelToGrid("", 0, 0, grid1, Color.White);
            SetLabelToGrid("", 0, 0, grid2, Color.White);
            SetLabelToGrid("", 0, 0, grid3, Color.White);
            string[] st = clsAstroCalc.getPlanetNames(true);
            // Index 0 of the name array is skipped, so it needs at least ten entries; for i = 3,
            // st[3] goes to column 3, row 0 and to column 0, row 3 in every grid.
            for (int i = 1; i <= 9; i++)
            {
                string s = st[i];
                Color clr = Gen_Classes.clsGen.getPlanetColor(i.ToString());
                SetLabelToGrid(s, i, 0, grid1, clr);
                SetLabelToGrid(s, i, 0, grid2, clr);
                SetLabelToGrid(s, i, 0, grid3, clr);
                SetLabelToGrid(s, 0, i, grid1, clr);
                SetLabelToGrid(s, 0, i, grid2, clr);
                SetLabelToGrid(s, 0, i, grid3, clr);
            }
        }

        /// <summary>
        /// Overload for data cells: same as the colored one but keeps the default text color.
        /// </summary>
        private void SetLabelToGrid(string text, int column, int row, Grid grid)
        {
            // Text equal to a known key is swapped for its localized word, so arrmaitri must be
            // filled first; other text passes through unchanged.
            if (text == "Mitra") text = arrmaitri[0];
            else if (text == "Shatru") text = arrmaitri[1];
            else if (text == "Ati-Shatru") text = arrmaitri[2];
            else if (text == "Ati-Mitra") text = arrmaitri[3];
            else if (text == "Sam") text = arrmaitri[4];
            // Null text becomes an empty label rather than being skipped, so every cell still gets
            // a label.
            var lbl = new Label { Text = string.IsNullOrEmpty(text) ? "" : text, 
                WidthRequest = 50,
                BackgroundColor = Color.White,
                FontSize = 12,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Grid.SetColumn(lbl, column);
            Grid.SetRow(lbl, row);
            grid.Children.Add(lbl);
        }

        private void SetLabelToGrid(string text, int column, int row, Grid grid, Color color)
        {
            if (text == "Mitra") text = arrmaitri[0];
            else if (text == "Shatru") text = arrmaitri[1];
            else if (text == "Ati-Shatru") text = arrmaitri[2];
            else if (text == "Ati-Mitra") text = arrmaitri[3];
            else if (text == "Sam") text = arrmaitri[4];
            var lbl = new Label
            {
                Text = string.IsNullOrEmpty(text) ? "" : text,
                WidthRequest = 50,
                FontSize = 12,
                TextColor = color,
                BackgroundColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Grid.SetColumn(lbl, column);
            Grid.SetRow(lbl, row);
            grid.Children.Add(lbl);
        }
        /// <summary>
        /// Deserializes the stored birth record and copies its fields plus the API key into a
        /// smaller object. It posts that as JSON and parses the reply as a list of 2D string
        /// arrays. Reading the "bd" property throws if it was never stored.
        /// </summary>
        private List<string[, ]> GetResult()
        {
            bd = JsonConvert.DeserializeObject<Models.torsatro>(Application.Current.Properties["bd"].ToString());
            Models.bdshort bdshort = new Models.bdshort
            {
                Name = bd.Name,
                Date = bd.Date,
                Month = bd.Month,
                Year = bd.Year,
                Hour = bd.Hour,
                Minutes = bd.Minutes,
                Seconds = bd.Seconds,
                Lattitude = bd.Lattitude,
                Longitude = bd.Longitude,
                TimeZone = bd.TimeZone,
                MyAPIKey = clsApi.MyAPIKey
            };
            string strie = JsonConvert.SerializeObject(bdshort);
            string resultjson = clsApi.webResponsePost(strie, "https://astro.example/Horo/getMaitri");
            return JsonConvert.DeserializeObject<List<string[, ]>>(resultjson);
        }

        protected override void OnAppearing()
        {
            if (Gen_Classes.clsGen.NetConnected)
            {
                // arrmaitri is filled before CreateGrid because SetLabelToGrid reads it for every
                // cell.
                if (appear == false)
                {
                    arrmaitri[0] = Gen_Classes.clsLanguage.getLanguageString("Mitra");
                    arrmaitri[1] = Gen_Classes.clsLanguage.getLanguageString("Shatru");
                    arrmaitri[2] = Gen_Classes.clsLanguage.getLanguageString("Ati-Shatru");
                    arrmaitri[3] = Gen_Classes.clsLanguage.getLanguageString("Ati-Mitra");
                    arrmaitri[4] = Gen_Classes.clsLanguage.getLanguageString("Sam");
                    CreateGrid();
                    setData();
                }
            }
            else DisplayAlert("Kundli Chakra 2021", "Internet Required", "Ok");
        }

        public void setData()
        {
            // Only cells with both row and column above 0 are removed, so the header labels from
            // CreateGrid stay. ToList takes a copy first so removing children does not change the
            // collection being enumerated.
            grid1.Children.OfType<Label>().ToList().ForEach(x =>
            {
                if (Grid.GetRow(x) > 0 && Grid.GetColumn(x) > 0) grid1.Children.Remove(x);
            });

            grid2.Children.OfType<Label>().ToList().ForEach(x =>
            {
                if (Grid.GetRow(x) > 0 && Grid.GetColumn(x) > 0) grid2.Children.Remove(x);
            });


            grid3.Children.OfType<Label>().ToList().ForEach(x =>
            {
                if (Grid.GetRow(x) > 0 && Grid.GetColumn(x) > 0) grid3.Children.Remove(x);
            });

            // The network call runs after the old cells are removed, so a failing request leaves
            // only the headers.
            lstres = GetResult();
            for (int c = 1; c <= 9; c++)
            {
                for (int r = 1; r <= 9; r++)
                {
                    string s1 = lstres[0][r, c];
                    string s2 = lstres[1][r, c];
                    string s3 = lstres[2][r, c];
                    // The overload is called as (text, column, row), so index [r, c] is drawn at
                    // column c, row r, matching the server table's layout.
                    SetLabelToGrid(s1, c, r, grid1);
                    SetLabelToGrid(s2, c, r, grid2);
                    SetLabelToGrid(s3, c, r, grid3);
                }
            }
            appear = true;
        }

        /// <summary>
        /// Event handler that re-fetches the data and redraws only the data cells.
        /// </summary>
        private void Quickshow_ChangeData(object sender, EventArgs e)
        {
            setData();
        }
    }
}
