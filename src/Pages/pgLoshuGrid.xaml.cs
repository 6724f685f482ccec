/*
 * Shows a Lo-Shu grid for a name and date of birth by adding a Loshugrid view to the stack.
 * OnAppearing sets the page up only on its first appearance. When directlyopen is set,
 * loadloshugrid takes its input from the "NumerologyInput" property, then from the JSON "bd"
 * property, then from sample values, and shows the name, the date and the missing numbers.
 * Otherwise the grid is built straight from "bd" and the name and date frame is hidden. The edit
 * handler opens a popup seeded from numero and redraws the grid when the popup returns "save".
 */
using torsaTro.Gen_Classes;
using torsaTro.Models;
using torsaTro.Popups;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgLoshuGrid : ContentPage
    {
        /// <summary>
        /// Must be set before the page first appears, because OnAppearing reads it only once to
        /// pick a branch.
        /// </summary>
        public bool directlyopen;
        /// <summary>
        /// Stays true after the first appearance, so later appearances leave the grid and labels as
        /// they are.
        /// </summary>
        private bool appear;
        string name;
        string DOB;
        /// <summary>
        /// Holds the current input and is shared by loadloshugrid and editBd_CLick. In the
        /// non-direct branch it keeps its default values.
        /// </summary>
        torsaTro.Models.bdshort numero = new torsaTro.Models.bdshort();
        public pgLoshuGrid()
        {
            InitializeComponent();
            clsGen.CurrentPage = "pgLoshuGrid";
            lblheading.Text = clsLanguage.getLanguageString("Lo-Shu");
            lblhdob.Text = clsLanguage.getLanguageString("DOB") + ": ";
            lblhname.Text = clsLanguage.getLanguageString("Name") + ": ";
        }

        protected override void OnAppearing()
        {
            if (!appear)
            {
                appear = true;
                if (directlyopen)
                {
                    loadloshugrid();
                }
                else
                {
                    // "bd" is stored as a JSON string, so it is read back through ToString and
                    // deserialized.
                    var items = Application.Current.Properties["bd"].ToString();
                    var bd = JsonConvert.DeserializeObject<torsatro>(items);
                    framebd.IsVisible = false;
                    stk.Children.Add(new torsaTro.ContentViews.Loshugrid()
                    {

                        dd = bd.Date,
                        mm = bd.Month,
                        yy = bd.Year,
                    });
                }
            }

        }
        private void loadloshugrid()
        {
            // Clearing first keeps a single grid in the stack.
            stk.Children.Clear();
            if (clsGen.CheckPropertiesContains("NumerologyInput"))
            {
                // Unlike "bd", this entry is stored as a bdshort object and is cast directly, not
                // parsed from JSON.
                numero = (torsaTro.Models.bdshort)Application.Current.Properties["NumerologyInput"];
            }
            else if (clsGen.CheckPropertiesContains("bd"))
            {
                var items = Application.Current.Properties["bd"].ToString();
                var bd = JsonConvert.DeserializeObject<torsatro>(items);

                numero.Name = bd.Name;
                numero.Date = bd.Date;
                numero.Month = bd.Month;
                numero.Year = bd.Year;
            }
            else
            {
                // Sample values are used when neither property exists, so the labels and the grid
                // still get input.
                numero.Name = "Sample Person";
                numero.Date = "01";
                numero.Month = "01";
                numero.Year = "2000";
            }
            lblName.Text = numero.Name;
            // With the sample values, this shows "01/01/2000".
            lblDOB.Text = numero.Date + "/" + numero.Month + "/" + numero.Year;


            stk.Children.Add(new torsaTro.ContentViews.Loshugrid()
            {

                dd = numero.Date,
                mm = numero.Month,
                yy = numero.Year,
                name = numero.Name,
                showmissingnumbers = true

            });
        }
        private async void editBd_CLick(object sender, EventArgs e)
        {
            torsaTro.Popups.bdShortInput popup = new torsaTro.Popups.bdShortInput()
            {
                dd = numero.Date,
                mm = numero.Month,
                yy = numero.Year,
                name = numero.Name,

            };
            await PopupNavigation.Instance.PushAsync(popup);

            // Waits until the popup closes. Any result other than "save" leaves the page
            // unchanged.
            var result = await popup.PopupClosedTask;
            if (result == "save")
            {
                var name = popup.name;
                var DOB = popup.DOB;
                stk.Children.Clear();
                lblName.Text = popup.name;
                lblDOB.Text = popup.dd + "/" + popup.mm + "/" + popup.yy;
                // numero takes the edited values, so a later edit opens with them, and the redrawn
                // grid keeps the name and missing numbers like the first one.
                numero.Name = popup.name;
                numero.Date = popup.dd;
                numero.Month = popup.mm;
                numero.Year = popup.yy;
                stk.Children.Add(new torsaTro.ContentViews.Loshugrid()
                {

                    dd = popup.dd,
                    mm = popup.mm,
                    yy = popup.yy,
                    name = popup.name,
                    showmissingnumbers = true

                });
            }
        }
        private void imgHome_Tapped(object sender, EventArgs e)
        {
            // Goes back to the previous page. The returned task is not awaited.
            Navigation.PopAsync();
        }
    }
}
