/*
 * Shows a 13-by-13 table of aspects between planets as a grid of labels. Row 0 and column 0 hold
 * the planet names from clsGen, and each inner cell holds the aspect text for one pair, coloured
 * by the aspect code after its newline. On the first appearance, OnAppearing calls init to build
 * the headers and then setData to fill the cells. QuickShow_ChangeData reruns setData alone, which
 * keeps the headers and replaces only the inner cells. The appear flag stops later appearances
 * from rebuilding the grid.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Linq;

using System;
using torsaTro.ViewModels;
using torsaTro.AstroClasses;
using torsaTro.Models;
using Plugin.Geolocator;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using torsaTro.Gen_Classes;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Aspects : ContentPage
    {
        public Aspects()
        {
            InitializeComponent();
            // Records this page in shared static state on clsGen.
            Gen_Classes.clsGen.CurrentPage = "Aspects";
        }
        void init()
        {
            // Clears everything first, so calling init again rebuilds the grid instead of adding
            // to it.
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
            grid.RowDefinitions.Add(new RowDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            // Blank white corner cell at row 0, column 0.
            Label label = new Label
            {
                BackgroundColor = Color.White

            };
            Grid.SetColumn(label, 0);
            Grid.SetRow(label,0);
            grid.Children.Add(label);
            // Each pass adds one column and one row, so the grid ends at 14 by 14; planet index
            // i-1 runs from 0 to 12.
            for (int i = 1; i <= 13; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
                string tt = clsGen.getPlnetLangwise(i - 1);
                Color color = clsGen.getPlanetColor((i - 1).ToString());

                Label label1 = new Label
                {
                    Text = tt,
                    WidthRequest=50,
                    TextColor=color,
                    BackgroundColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    FontSize=13

                };
                Grid.SetRow(label1,0);
                Grid.SetColumn(label1, i);
                grid.Children.Add(label1);

                grid.RowDefinitions.Add(new RowDefinition());
                Label label2 = new Label
                {
                    Text = tt,
                    WidthRequest=50,
                    TextColor=color,
                    FontSize=13,
                    BackgroundColor = Color.White,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,

                };
                Grid.SetColumn(label2, 0);
                Grid.SetRow(label2, i);
                grid.Children.Add(label2);
            }

           

        }

        /// <summary>
        /// Filled by setData; the first index is the column planet and the second the row planet.
        /// </summary>
        string[,] aspectres;
        
        torsatro bd = new torsatro();
        string[,] getresultfromApi()
        {
            // Reads the birth data saved as JSON under the "bd" key of
            // Application.Current.Properties; the indexer throws if that key is absent.
            bd = JsonConvert.DeserializeObject<torsatro>(Xamarin.Forms.Application.Current.Properties["bd"].ToString());
            string ser = JsonConvert.SerializeObject(new bdshort() { Name = bd.Name, Date = bd.Date, Month = bd.Month, Year = bd.Year, Hour = bd.Hour, Minutes = bd.Minutes, Seconds = bd.Seconds, Lattitude = bd.Lattitude, Longitude = bd.Longitude, TimeZone = bd.TimeZone, MyAPIKey = clsApi.MyAPIKey });
            string serres = clsApi.webResponsePost(ser, "http://astro.example/Horo/getAspects");
            return JsonConvert.DeserializeObject<string[,]>(serres);

        }

        public bool appear;

        /// <summary>
        /// Runs its setup only while appear is false, and setData sets it true at the end, so a
        /// failed fill leaves the page to try again on the next appearance.
        /// </summary>
        protected async override void OnAppearing()
        {
            if (!appear)
            {
                await startindicator();
                // The queued work runs back on the main thread because it changes the grid.
                // Task.Run is not awaited, so stopindicator runs as soon as the work is queued.
                Task.Run(() =>
                {
                    Dispatcher.BeginInvokeOnMainThread(() =>
                    {

                        init();
                        setData();

                    });

                }

              );
                stopindicator();

            }

        }
        /// <summary>
        /// Contains no await, so it finishes synchronously.
        /// </summary>
        async System.Threading.Tasks.Task startindicator()
        {
            activity.IsRunning = true;
            activity.IsEnabled = true;
            activity.IsVisible = true;
        }
        void stopindicator()
        {
            activity.IsEnabled = false;
            activity.IsVisible = false;
            activity.IsRunning = false;
        }
        /// <summary>
        /// Removes a label only if it is an inner cell, the same test setData applies.
        /// </summary>
        private void akx(Label x)
        {
            if (Grid.GetRow(x) > 0 && Grid.GetColumn(x) > 0)
            {
                grid.Children.Remove(x);
            }

        }
        public void setData()
        {
           
            // ToList takes a snapshot, so labels can be removed from Children while looping.
            // Header labels in row 0 or column 0 stay.
            grid.Children.OfType<Label>().ToList().ForEach(x =>
            {
                if (Grid.GetRow(x) > 0 && Grid.GetColumn(x) > 0)
                {
                    grid.Children.Remove(x);
                }

            });
            clsAstroCalc c = new clsAstroCalc();
            // GetAspect works on the static clsAstroCalc.pp and does not use the birth data that
            // getresultfromApi loads.
            aspectres = c.GetAspect(clsAstroCalc.pp);
            for (int i = 1; i <= 13; i++)
            {

                for (int j = 1; j <= 13; j++)
                {
                    string tt = aspectres[j - 1, i - 1];
                    // For cell text "A\n2", parts is ["A","2"] and the colour comes from aspect
                    // code 2. With an empty first part or no newline, the cell stays white.
                    // Convert.ToInt32 throws if the second part is not a number.
                    string[] parts = tt.Split('\n');
                    Color color = Color.White;
                    if (!string.IsNullOrEmpty(parts[0]) && parts.Count() > 1)
                    {
                        color = clsAstroCalc.getaspectColor(Convert.ToInt32(parts[1]));
                    }


                    Label label2 = new Label
                    {
                        WidthRequest = 50,
                        FontSize = 13,
                        BackgroundColor = color,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Text = tt

                    };
                    // Column j matches the first index of aspectres and row i the second.
                    Grid.SetColumn(label2, j);
                    Grid.SetRow(label2, i);
                    grid.Children.Add(label2);

                }

            }
            appear = true;
        }

        /// <summary>
        /// Rebuilds only the inner cells from a fresh GetAspect call.
        /// </summary>
        private void QuickShow_ChangeData(object sender, EventArgs e)
        {
            setData();
        }
    }
}
