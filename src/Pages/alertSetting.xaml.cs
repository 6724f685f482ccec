/*
 * Lets the user edit alert settings: amavasya, purnima, rashi-entry and birthday switches, a
 * startup preference, birth data picked from a popup, and planet and rashi picker rows. The
 * constructor reads the saved JSON into the shared alert object and rebuilds one picker row for
 * each saved pair. The checkbox handlers write straight into that object. Save rebuilds lstrashi
 * from the rows, stops with a toast if birthday alerts are on with no birth data, then writes the
 * object back as JSON and returns to the root page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using torsaTro.AstroClasses;
using Newtonsoft.Json;
using torsaTro.Gen_Classes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using torsaTro.Interfaces;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class alertSetting : ContentPage
    {
        /// <summary>
        /// Every picker row uses these arrays as ItemsSource, so a picker's SelectedIndex is
        /// exactly the number stored in clsrashi.planet or clsrashi.rashi.
        /// </summary>
        string[] plnames;
        string[] rashiname;
        /// <summary>
        /// lstPl and lstRashi are parallel lists. addPlanet appends to both together, so index i in
        /// each list belongs to the same row, and btnSave_Clicked relies on this pairing.
        /// </summary>
        List<Picker> lstPl = new List<Picker>();
        List<Picker> lstRashi = new List<Picker>();
        /// <summary>
        /// Starts as a default instance so the handlers have an object to write to when the saved
        /// file cannot be read.
        /// </summary>
        clsAlert alert = new clsAlert();

        public alertSetting()
        {
            InitializeComponent();
            loadLang();
            plnames = clsAstroCalc.getPlanetNamesFull();
            rashiname = clsAstroCalc.getRashiNames(false);
            btnCancel.Text = clsLanguage.getLanguageString("Cancel");
            btnSave.Text = clsLanguage.getLanguageString("Save");

            // Without the key, the checkbox keeps its XAML default.
            if(Preferences.ContainsKey("alertOnstatup"))
            {
                bool showstart = Preferences.Get("alertOnstatup", false);
                cbshowstartup.IsChecked = showstart;
            }
            try
            {
                // A missing or unreadable file jumps to the catch, and the default alert is kept.
                string alertstr = System.IO.File.ReadAllText(clsSetting.alertFile);
                alert = JsonConvert.DeserializeObject<clsAlert>(alertstr);
                cbamavasya.IsChecked = alert.alertAmavasya;
                cbPurnima.IsChecked = alert.alertPurnima;
                cbrashialert.IsChecked = alert.alertrashi;
                cbBirthday.IsChecked = alert.alertBirth;
                // Each saved planet and rashi pair gets a picker row so it is shown. On save,
                // lstrashi is rebuilt from these rows, so they are not added a second time.
                foreach(clsrashi v in alert.lstrashi)
                {
                    addPlanet(v.planet, v.rashi);
                }
                
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                // alert is null here only when deserialization returned null. The next line after
                // deserialization then throws, and the page falls back to a new default object.
                if (alert == null)
                {
                    alert = new clsAlert();
                }
            }
            

        }
        /// <summary>
        /// Most labels join a translated word with the translated "Alert", for example "Birthday" +
        /// " " + "Alert".
        /// </summary>
        void loadLang()
        {
            string title = clsLanguage.getLanguageString("Alert");
            this.Title = title + " " + clsLanguage.getLanguageString("Settings");
            lblamavasya.Text = clsLanguage.getLanguageString("Amavasya")+" "+title;
            lblbirthday.Text = clsLanguage.getLanguageString("Birthday")+" "+title;
            lblfile.Text = clsLanguage.getLanguageString("Select File");
            btnGroup.Text = clsLanguage.getLanguageString("Select Group");
            lblpurnima.Text = clsLanguage.getLanguageString("Purinma")+" "+ title;            
            lblrashipravesh.Text = clsLanguage.getLanguageString("Rashi")+" "+clsLanguage.getLanguageString("Pravesh")+" "+title;            


        }

        private void cbBirthday_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            alert.alertBirth = cbBirthday.IsChecked;
            // The birth-data selectors are shown only while birthday alerts are on.
            stkbirthdayalert.IsVisible = alert.alertBirth;
        }

        private void cbamavasya_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            alert.alertAmavasya = cbamavasya.IsChecked;
        }

        private void cbPurnima_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            alert.alertPurnima = cbPurnima.IsChecked;
        }

        private void cbrashialert_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            alert.alertrashi = cbrashialert.IsChecked;
            // Hiding the rows does not remove them from lstPl, so their pairs are still saved.
            stkRashi.IsVisible = alert.alertrashi;
            imgadd.IsVisible = alert.alertrashi;
        }

        private async void selectGroup_Clicked(object sender, EventArgs e)
        {
            // The two select handlers differ only in this constructor argument.
            var select = new Popups.popupBdSelect(true);
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(select, true);
            var result = await select.PopupClosedTask;
            if (result == "save")
            {
                // AddRange appends with no duplicate check, so choosing the same entries twice
                // stores them twice.
                alert.lstBd.AddRange(select.dictSelectedData);
            }
        }

        private async void selectFile_Clicked(object sender, EventArgs e)
        {
            var select = new Popups.popupBdSelect(false);
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(select, true);
            var result = await select.PopupClosedTask;
            if (result == "save")
            {
                alert.lstBd.AddRange(select.dictSelectedData);
            }
        }

        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            // Edits already made to alert are dropped, because only Save writes the file.
            this.Navigation.PopToRootAsync();
        }

        private void btnSave_Clicked(object sender, EventArgs e)
        {
          
            // With no rows, lstrashi keeps its loaded contents. The constructor adds a row for
            // every saved pair, so saved pairs always appear here as rows.
            if(lstPl.Count>0)
            {
                alert.lstrashi.Clear();
                for (int i=0;i< lstPl.Count;i++)
                {
                    int indexpl = lstPl[i].SelectedIndex;
                    int indexrashi = lstRashi[i].SelectedIndex;
                    // A row where either picker is unselected has SelectedIndex -1 and is skipped.
                    if (indexpl >= 0 && indexrashi >= 0)
                    {
                        //check if already exist
                        if(!alert.lstrashi.Any(x=>x.planet==indexpl && x.rashi==indexrashi))
                        {
                            // Example: two rows both set to planet 2 and rashi 0 produce a single
                            // clsrashi entry.
                            alert.lstrashi.Add(new clsrashi() { planet = indexpl, rashi = indexrashi });
                        }
                    }
                }
            }
            // The picker rows have already been merged into alert, so a rejected save still keeps
            // them in memory. A retry rebuilds the list, so it does not add them twice.
            if (alert.alertBirth && alert.lstBd.Count <= 0)
            {
                DependencyService.Get<IToastMessage>().Show("Select Brithdata to Show Alert");
                return;
            }

            DependencyService.Get<IToastMessage>().Show("Saved Successfully");
            // The whole object is serialized, including lstBd and lstrashi, and it replaces the
            // file's previous contents.
            string alertstr = JsonConvert.SerializeObject(alert);
            System.IO.File.WriteAllText(clsSetting.alertFile, alertstr);
            this.Navigation.PopToRootAsync();
        }

        private void cbshowstartup_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Stored immediately, apart from the file, so it persists even if the page is
            // cancelled.
            Preferences.Set("alertOnstatup", cbshowstartup.IsChecked);
        }

        private void addPlanet_click(object sender, EventArgs e)
        {
            addPlanet();
        }

        /// <summary>
        /// The default of -1 leaves a picker unselected. The constructor passes saved indices to
        /// preselect them.
        /// </summary>
        void addPlanet(int plindex=-1,int rashindex=-1)
        {

            // The picker titles are fixed text and do not go through clsLanguage.
            var plPicker = new Picker { HorizontalOptions = LayoutOptions.FillAndExpand, ItemsSource = plnames, Title = "Select Planet" };
            if(plindex>=0)
            {
                plPicker.SelectedIndex = plindex;
            }

            var rashiPicker = new Picker { HorizontalOptions = LayoutOptions.FillAndExpand, ItemsSource = rashiname, Title = "Select Rashi" };
            if (rashindex >= 0)
            {
                rashiPicker.SelectedIndex = rashindex;
            }
            lstPl.Add(plPicker);
            lstRashi.Add(rashiPicker);
            StackLayout row = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                plPicker,rashiPicker
                }


            };
            // Each row is appended below earlier rows in stkRashi, in the same order as lstPl and
            // lstRashi.
            stkRashi.Children.Add(row);
        }
    }
}
