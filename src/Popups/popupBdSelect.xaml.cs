/*
 * Shows a popup listing either groups or people read from local JSON files, lets the user tick
 * entries, and on Save turns the ticked ids into birthday alert records. OnAppearing picks the
 * list source from the constructor flag and binds it to the list view. Checkbox events keep
 * lstSelectedid in step with the ticks, and the search box filters the same dictionary. Save
 * rereads the people file, leaves out entries with status 2, fills dictSelectedData and completes
 * PopupClosedTask with "save" before closing, so callers await that task and then read
 * dictSelectedData.
 */
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using torsaTro.Models;
using torsaTro.Gen_Classes;
using torsaTro.Pages;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popupBdSelect : PopupPage
    {
        /// <summary>
        /// Ids of ticked rows, held without duplicates. In group mode these are group ids,
        /// otherwise person ids.
        /// </summary>
        List<string> lstSelectedid { get; set; }
        /// <summary>
        /// Filled only by Save, so it stays null until Save runs.
        /// </summary>
        public List<clsBirthdayAlert> dictSelectedData;
        Dictionary<string, string> dictData;
        TaskCompletionSource<string> taskCompletionSource;
        bool selectgroup;
        /// <summary>
        /// Completes only with "save", when Save finishes. Cancel closes the popup without setting
        /// a result.
        /// </summary>
        public Task<string> PopupClosedTask => taskCompletionSource.Task;
        public popupBdSelect(bool isGroup)
        {
            InitializeComponent();
            // Created here so that PopupClosedTask can be awaited as soon as the popup exists.
            taskCompletionSource = new TaskCompletionSource<string>();
            lstSelectedid = new List<string>();
            btnCancel.Text = clsLanguage.getLanguageString("Cancel");
            btnSave.Text = clsLanguage.getLanguageString("Save");
            selectgroup = isGroup;
        }
        protected override void OnAppearing()
        {
            // The files are read on each appearance. The search box is made visible only in person
            // mode.
            if (selectgroup)
            {
                lblHeading.Text = "Select Group";
                dictData = readAllGroup();

            }
            else
            {
                lblHeading.Text = "Select Torsatro";
                stksearch.IsVisible = true;
                dictData = readAllTorsaTro();
            }
            lstview.ItemsSource = dictData;
        }
        Dictionary<string, string> readAllGroup()
        {
            // The file holds the list of groups (clsGroup), mapped here to group id and group name.
            // The ids become checkbox ClassIds and are matched against catid on Save.
            return JsonConvert.DeserializeObject<List<clsGroup>>(File.ReadAllText(clsAPItorsatromethods.torsatrofoldersfile)).ToDictionary(x => x.catid, x => x.catname);
        }
        Dictionary<string, string> readAllTorsaTro()
        {
            Dictionary<string, string> dictResult = new Dictionary<string, string>();
            List<torsatro> lstAllTorsatro = JsonConvert.DeserializeObject<List<torsatro>>(File.ReadAllText(clsAPItorsatromethods.torsatrofile));
            foreach (torsatro item in lstAllTorsatro.ToList().Where(x=>x.status != 2).ToList())
            {
                // The key is torsatroId, and Add throws on a duplicate id. The label starts with
                // the name, e.g. Name "Anna", Date 5, Month 3, Year 1990 gives "Anna (5-3-1990)".
                dictResult.Add(item.torsatroId, item.Name+" (" + item.Date + "-" + item.Month + "-" + item.Year + ")");
            }
            return dictResult;
        }
        private void btnCancel_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }

        private void btnSave_Clicked(object sender, EventArgs e)
        {
            // Once the result is set, a second SetResult would throw, so a repeated Save tap
            // returns here.
            if (taskCompletionSource.Task.IsCompleted)
            {
                return;
            }
            dictSelectedData = new List<clsBirthdayAlert>();
            List<torsatro> lstAllTorsatro = JsonConvert.DeserializeObject<List<torsatro>>(File.ReadAllText(clsAPItorsatromethods.torsatrofile));
            // Status 2 entries are dropped here as in readAllTorsaTro, so ticked ids and the
            // records they are matched against come from the same filtered set.
            lstAllTorsatro = lstAllTorsatro.ToList().Where(x=>x.status != 2).ToList();
            if (selectgroup)
            {
                // Adds every person whose catid equals a ticked group id, and a ticked group with
                // no members adds nothing. The dob is built from year, month and day, so Year
                // 1990, Month 3, Date 5 gives 5 March 1990. Convert.ToInt16 throws on non-numeric
                // text, and the DateTime constructor throws on an impossible date.
                foreach (string str in lstSelectedid)
                {
                    foreach (torsatro torsatro in lstAllTorsatro.Where(x => x.catid == str).ToList())
                    {
                        dictSelectedData.Add(new clsBirthdayAlert()
                        {
                            name = torsatro.Name,
                            dob = new DateTime(Convert.ToInt16(torsatro.Year), Convert.ToInt16(torsatro.Month), Convert.ToInt16(torsatro.Date)),
                            phoneno = torsatro.Phone
                        });
                    }
                }
            }
            else
            {
                foreach (string str in lstSelectedid)
                {
                    // Dictionary keys are unique, so this yields at most one pair for each ticked
                    // id. That id is then looked up by torsatroId.
                    foreach (KeyValuePair<string, string> kvp in dictData.Where(x => x.Key == str).Select(x => new KeyValuePair<string, string>(x.Key, x.Value)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value))
                    {
                        torsatro torsatro = lstAllTorsatro.FirstOrDefault(x => x.torsatroId == kvp.Key);
                        dictSelectedData.Add(new clsBirthdayAlert()
                        {
                            name = torsatro.Name,
                            dob = new DateTime(Convert.ToInt16(torsatro.Year), Convert.ToInt16(torsatro.Month), Convert.ToInt16(torsatro.Date)),
                            phoneno = torsatro.Phone
                        });
                    }
                }
            }
            // The result is set before the pop, so awaiting code finds dictSelectedData already
            // filled.
            taskCompletionSource.SetResult("save");
            PopupNavigation.Instance.PopAsync();
        }

        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            CheckBox checkbox = (CheckBox)sender;
            // ClassId carries the row's key, so the selection stores ids rather than display
            // labels.
            string id = checkbox.ClassId;
            if (checkbox.IsChecked)
            {
                // The Contains check stops an id from being stored twice if the event fires again
                // for the same box.
                if (!lstSelectedid.Contains(id))
                {
                    lstSelectedid.Add(id);
                }
            }
            else
            {
                lstSelectedid.Remove(id);
            }
        }

        private void lstview_ItemTapped(object sender, ItemTappedEventArgs e)
        {

        }

        private void entsearch_TextChanged(object sender, TextChangedEventArgs e)
        {

            lstview.ItemsSource = null;
            if (!string.IsNullOrEmpty(entsearch.Text))
            {
                // Matching is a case-insensitive prefix test on the label. The label begins with
                // the name, so "an" matches "Anna (5-3-1990)", but a date typed into the box
                // matches nothing.
                lstview.ItemsSource = dictData.Where(x => x.Value.ToUpper().StartsWith(entsearch.Text.ToUpper()));
            }
            else
            {
                lstview.ItemsSource = dictData;
            }
        }
    }
}
