/*
 * Builds an astrological biodata profile from several sources: the person's own details from
 * pickers and radio buttons, birth data from a record picked on another page, and family entries
 * from a detail popup. The whole profile is then posted to a web API. On its first appearance the
 * page fills the picker choices and loads the user's saved profiles. On every appearance it takes
 * up any record left in application properties and any popup result still pending. Family entries
 * go through openPopup and chkPopResult into selectedBioData, and saving needs a name plus a
 * father and a mother entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using torsaTro.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using torsaTro.Gen_Classes;
using Xamarin.Forms.Xaml;
using torsaTro.Popups;
using torsaTro.Render;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Services;
using torsaTro.Interfaces;
using Xamarin.Essentials;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgAstroBioData : ContentPage
    {
        /// <summary>
        /// Set to true by chkPopResult once a popup closes with "Ok" or "Cancel"; OnAppearing
        /// checks it to decide which branch handles a completed popup.
        /// </summary>
        bool blnOpen = false;
        bool blnpopupCommon = false;
        /// <summary>
        /// The family detail popup now in use; it is cleared after "Ok" or "Cancel" so that
        /// openPopup builds a fresh one next time.
        /// </summary>
        popupAstroDetail popup = null;
        popupAstroCommon popupcommon = null;
        Dictionary<string, string> dict;
        /// <summary>
        /// Holds the profiles returned by the server, plus any created on this page; the profile
        /// picker shows their ProfileName values.
        /// </summary>
        List<clsAstroBiodata> lstBioData = new List<clsAstroBiodata>();
        /// <summary>
        /// The profile being edited; intializeBioData creates it on demand and appends it to
        /// lstBioData.
        /// </summary>
        clsAstroBiodata selectedBioData;
        /// <summary>
        /// The birth record chosen through "Open"; when saving, its date and time fields become the
        /// DOB and TOB.
        /// </summary>
        torsaTro.Models.torsatro currentSelectedTorsatro = null;

        /// <summary>
        /// Keeps the one-time loading to the first appearance, so returning from a pushed page does
        /// not add the height entries a second time or fetch the list again.
        /// </summary>
        public bool appear = false;

        public pgAstroBioData()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Runs every time the page is shown, including on return from the openTorsatro, login or
        /// popup pages.
        /// </summary>
        protected override void OnAppearing()
        {

            if (!appear)
            {
                loadpickerValues();
                getAllBioData();
                appear = true;
            }
            // openTorsatro("AstroBioData") stores the picked record under "selectedAstroBioData".
            if (clsGen.CheckPropertiesContains("selectedAstroBioData"))
            {
                currentSelectedTorsatro =
                    JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["selectedAstroBioData"]
                        .ToString());
                // The key is removed after reading, so the same record is not applied again on a
                // later appearance.
                Application.Current.Properties.Remove("selectedAstroBioData");
                entName.Text = currentSelectedTorsatro.Name;
                // The birth place button shows "Place, City, Country", the same layout
                // loadpickerValues uses for the default place.
                bntBirthPlace.Text = currentSelectedTorsatro.Place + ", " + currentSelectedTorsatro.City + ", " + currentSelectedTorsatro.Country;
            }

            // A popup that closed with "Open", "Save" or "Place" is pushed again by chkPopResult,
            // which then waits for it to close a second time.
            if (!blnOpen && popup != null && popup.PopupClosedTask.IsCompleted)
            {
                if (popup.PopupClosedTask.Result == "Open")
                {
                    chkPopResult();
                }
                else if (popup.PopupClosedTask.Result == "Save")
                {
                    chkPopResult();
                }
                else if (popup.PopupClosedTask.Result == "Place")
                {
                    chkPopResult();
                }
            }
            else if (blnOpen && popup != null && popup.PopupClosedTask.IsCompleted)
            {
                // For an "Ok" result, only a saved father entry gets a panel here; the popup is
                // then cleared.
                if (popup.PopupClosedTask.Result == "Ok")
                {
                    blnOpen = true;
                    if (popup.saved)
                    {
                        var objdetails = popup.detail;

                        if (popup.reffamily == RefType.father)
                        {
                            stkfather.Children.Add(getStackPanel(objdetails));
                        }
                    }

                    popup = null;
                }
                else if (popup.PopupClosedTask.Result == "Place")
                {
                    chkPopResult();
                }
            }
        }


        /// <summary>
        /// Fills every choice list and selects a default in each, because btnSaveProfile_Clicked
        /// reads SelectedItem.ToString() from all the pickers.
        /// </summary>
        void loadpickerValues()
        {
            placeList pl = clsGen.GetDefaultPlace();
            bntBirthPlace.Text = pl.placename + ", " + pl.cityname + ", " + pl.country;


            // The list starts at 4ft 1inch and runs 49 entries. After 11 inches the inch resets to
            // 0 and the feet go up. So i=11 gives "4ft  11inch" and i=12 gives "5ft  0inch", and
            // the last entry, i=49, is "8ft  1inch".
            int feet = 4;
            int inch = 1;
            for (int i = 1; i < 50; i++)
            {
                pkrHeight.Items.Add(feet.ToString() + "ft  " + inch.ToString() + "inch");
                // This holds at i = 11, 23, 35 and 47, so every foot after the first runs from 0
                // to 11 inches.
                if (i % 12 == 11)
                {
                    inch = 0;
                    feet++;
                }
                else
                {

                    inch++;
                }
            }

            pkrHeight.SelectedIndex = 0;
            pkrmaritalstatus.SelectedIndex = 0;
            pkrReligion.SelectedIndex = 0;
            pkrColor.SelectedIndex = 0;
            pkrBody.SelectedIndex = 0;
            pkrManglik.SelectedIndex = 0;
            pkrFamily.SelectedIndex = 0;
            pkrEducation.SelectedIndex = 0;
            pkrCompany.SelectedIndex = 0;

            // These defaults match the first branch of each radio group in the save handler,
            // giving "Indian", "No", "No" and "Vegetarian".
            rbtnIndian.IsChecked = true;
            rbtnSmokeNo.IsChecked = true;
            rbtnDrinkNo.IsChecked = true;
            rbtnDietNo.IsChecked = true;
        }

        /// <summary>
        /// Posts the signed-in user's email, id and token, and reads the reply as a list of
        /// profiles.
        /// </summary>
        void getAllBioData()
        {
            bdUserDetails bd = new bdUserDetails();
            bd.email = App.userdet.Email;
            bd.Userid = App.userdet.Userid;
            bd.Token = App.userdet.Token;

            string result = clsApi.PostApijson("astrobiodata/getall",
                  JsonConvert.SerializeObject(bd), "https://dev.astroservice.example/");
            lstBioData = JsonConvert.DeserializeObject<List<clsAstroBiodata>>(result);
            // ItemsSource is set to null before the new list of names is assigned, so the picker
            // rebinds even when the contents are equal.
            pkrProfile.ItemsSource = null;
            pkrProfile.ItemsSource = lstBioData.Select(x => x.ProfileName).ToList();
        }

      
        /// <summary>
        /// The new profile starts with no ProfileName, so its first save will ask for one.
        /// </summary>
        private void btnNewProfile_Clicked(object sender, EventArgs e)
        {
            selectedBioData = new clsAstroBiodata();
            lstBioData.Add(selectedBioData);
        }

        /// <summary>
        /// Only the first failing check is shown, in this order: name, then father entry, then
        /// mother entry. The father and mother entries are in lstPersonal only if they were added
        /// through chkPopResult.
        /// </summary>
        private async void btnSaveProfile_Clicked(object sender, EventArgs e)
        {
            intializeBioData();

            if (string.IsNullOrEmpty(entName.Text))
            {
                DependencyService.Get<IToastMessage>().Show("Enter Name First");
            }
            else if (!selectedBioData.lstPersonal.Any(x => x.type == RefType.father))
            {
                DependencyService.Get<IToastMessage>().Show("Enter Father Details First");
            }
            else if (!selectedBioData.lstPersonal.Any(x => x.type == RefType.mother))
            {
                DependencyService.Get<IToastMessage>().Show("Enter Mother Details First");
            }
            else
            {
                PersonalPrfile personalprofile = new PersonalPrfile();
                personalprofile.type = RefType.self;
                personalprofile.Name = entName.Text;
                // Birth date and time come from the record opened through "Open", if any.
                if (currentSelectedTorsatro != null)
                {
                    // The parts are joined as they stand; for example date 5, month 3, year 1990
                    // gives "5-3-1990", and 14, 30, 0 gives "14:30:0 Hrs".
                    personalprofile.DOB = currentSelectedTorsatro.Date + "-" + currentSelectedTorsatro.Month + "-" + currentSelectedTorsatro.Year;
                    personalprofile.TOB = currentSelectedTorsatro.Hour + ":" + currentSelectedTorsatro.Minutes + ":" + currentSelectedTorsatro.Seconds + " Hrs";
                }
                personalprofile.height = pkrHeight.SelectedItem.ToString();


                personalprofile.maritalstatus = pkrmaritalstatus.SelectedItem.ToString();
                personalprofile.religion = pkrReligion.SelectedItem.ToString();
                personalprofile.color = pkrColor.SelectedItem.ToString();
                personalprofile.bodytype = pkrBody.SelectedItem.ToString();
                personalprofile.manglikpreference = pkrManglik.SelectedItem.ToString();
                personalprofile.family = pkrFamily.SelectedItem.ToString();
                personalprofile.Place = bntBirthPlace.Text;
                personalprofile.education = pkrEducation.SelectedItem.ToString();
                personalprofile.working = pkrCompany.SelectedItem.ToString();

                // Each radio group is read in order: the "No" button, then the "Occ" button, and
                // otherwise the third value.
                if (rbtnSmokeNo.IsChecked)
                {
                    personalprofile.smoke = "No";
                }
                else if (rbtnSmokeOcc.IsChecked)
                {
                    personalprofile.smoke = "Occassionally";
                }
                else
                {
                    personalprofile.smoke = "Yes";
                }

                if (rbtnDrinkNo.IsChecked)
                {
                    personalprofile.drink = "No";
                }
                else if (rbtnDrinkOcc.IsChecked)
                {
                    personalprofile.drink = "Occassionally";
                }
                else
                {
                    personalprofile.drink = "Yes";
                }

                // In the diet group, rbtnDietNo stands for "Vegetarian", rbtnDietOcc for
                // "Non-Vegetarian", and anything else for "Both".
                if (rbtnDietNo.IsChecked)
                {
                    personalprofile.diet = "Vegetarian";
                }
                else if (rbtnDietOcc.IsChecked)
                {
                    personalprofile.diet = "Non-Vegetarian";
                }
                else
                {
                    personalprofile.diet = "Both";
                }

                if (rbtnIndian.IsChecked)
                {
                    personalprofile.nationality = "Indian";
                }
                else if (rbtnNRI.IsChecked)
                {
                    personalprofile.nationality = "NRI";
                }
                else
                {
                    personalprofile.nationality = "Others";
                }

                selectedBioData.personalprofile = personalprofile;

                // The profile name is asked for only on the first save of a profile. The popup
                // completes with the typed name when saved; otherwise the person's own name is
                // used, so the name is never left empty here.
                if (string.IsNullOrEmpty(selectedBioData.ProfileName))
                {
                    PopupAddFolder addname = new PopupAddFolder(false, null, "Enter Profile Name");
                    await PopupNavigation.Instance.PushAsync(addname, true);
                    await addname.PopupClosedTask;
                    if (addname.save)
                    {
                        selectedBioData.ProfileName = addname.PopupClosedTask.Result;
                    }
                    else
                    {
                        selectedBioData.ProfileName = personalprofile.Name;
                    }
                }

                // The credentials are copied onto the profile before each save, so the request
                // carries the current user.
                selectedBioData.email = App.userdet.Email;
                selectedBioData.Userid = App.userdet.Userid;
                selectedBioData.Token = App.userdet.Token;


                string result = clsApi.PostApijson("astrobiodata/save",
                    JsonConvert.SerializeObject(selectedBioData), "https://dev.astroservice.example/");
                // The server's reply is shown unchanged as the toast text.
                DependencyService.Get<IToastMessage>().Show(result);
            }
        }

        /// <summary>
        /// If a profile is already selected this does nothing; otherwise it creates one, makes sure
        /// lstBioData exists and adds the new profile to it.
        /// </summary>
        private void intializeBioData()
        {
            if (selectedBioData == null)
            {
                selectedBioData = new clsAstroBiodata();
                if (lstBioData == null)
                {
                    lstBioData = new List<clsAstroBiodata>();
                }
                lstBioData.Add(selectedBioData);
            }
        }

        /// <summary>
        /// Without the "LoginCredential" preference the user goes to the login page first; after
        /// either page closes, OnAppearing runs again.
        /// </summary>
        private void btnopenBd_Clicked(object sender, EventArgs e)
        {
            if (Preferences.ContainsKey("LoginCredential"))
            {
                Navigation.PushAsync(new openTorsatro("AstroBioData"));
            }
            else
            {
                Navigation.PushAsync(new loginuser(true));
            }
        }

        /// <summary>
        /// Shows the current popup and waits for it to close. "Ok" with saved data adds a summary
        /// panel and, for a father or mother, updates lstPersonal. "Cancel" only clears the popup.
        /// Any other result leaves popup and blnOpen as they were, so OnAppearing can show it
        /// again.
        /// </summary>
        async Task<bool> chkPopResult()
        {
            await PopupNavigation.Instance.PushAsync(popup, true);
            await popup.PopupClosedTask;
            if (popup.PopupClosedTask.Result == "Ok")
            {
                blnOpen = true;
                if (popup.saved)
                {
                    // selectedBioData and its lists must exist before the father or mother entry
                    // is written to lstPersonal.
                    intializeBioData();
                    var objdetails = popup.detail;
                    if (popup.reffamily == RefType.father)
                    {
                        stkfather.Children.Add(getStackPanel(objdetails));
                        // Any earlier father entry is removed before the new one is added, leaving
                        // at most one; when there is none, FirstOrDefault gives null and Remove
                        // returns false.
                        selectedBioData.lstPersonal.Remove(
                            selectedBioData.lstPersonal.FirstOrDefault(x => x.type == RefType.father));
                        selectedBioData.lstPersonal.Add(objdetails);
                    }
                    else if (popup.reffamily == RefType.mother)
                    {
                        stkmother.Children.Add(getStackPanel(objdetails));
                        selectedBioData.lstPersonal.Remove(
                            selectedBioData.lstPersonal.FirstOrDefault(x => x.type == RefType.mother));
                        selectedBioData.lstPersonal.Add(objdetails);
                    }
                    else if (popup.reffamily == RefType.brother)
                    {
                        // Brother, sister and child entries are only shown on the page;
                        // lstPersonal does not change.
                        stkBrother.Children.Add(getStackPanel(objdetails));
                    }
                    else if (popup.reffamily == RefType.sister)
                    {
                        stksis.Children.Add(getStackPanel(objdetails));
                    }
                    else if (popup.reffamily == RefType.child)
                    {
                        stkchild.Children.Add(getStackPanel(objdetails));
                    }
                }

                // Clearing popup lets openPopup create a new one and stops OnAppearing from
                // handling this result again.
                popup = null;
            }
            else if (popup.PopupClosedTask.Result == "Cancel")
            {
                blnOpen = true;
                popup = null;
            }

            return blnOpen;
        }

        /// <summary>
        /// Each add button hands its relation to openPopup.
        /// </summary>
        private async void btnAddfather_Clicked(object sender, EventArgs e)
        {
            openPopup(RefType.father);
        }

        /// <summary>
        /// Builds the summary for one person: a centred row with name, birth date and birth time,
        /// which do not wrap, and the place on a centred line below it.
        /// </summary>
        StackLayout getStackPanel(PersonalDetails details)
        {
            StackLayout main = new StackLayout();
            StackLayout dtls = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            dtls.Children.Add(new Label() { Text = details.Name });
            dtls.Children.Add(new Label() { Text = details.DOB, LineBreakMode = LineBreakMode.NoWrap });
            dtls.Children.Add(new Label() { Text = details.TOB, LineBreakMode = LineBreakMode.NoWrap });
            main.Children.Add(dtls);
            main.Children.Add(new Label() { Text = details.Place, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center });
            return main;
        }

        private async void btnAddMother_Clicked(object sender, EventArgs e)
        {
            openPopup(RefType.mother);
        }

        private async void btnAddBrthr_Clicked(object sender, EventArgs e)
        {
            openPopup(RefType.brother);
        }

        private void btnAddsis_Clicked(object sender, EventArgs e)
        {
            openPopup(RefType.sister);
        }

        async void openPopup(RefType reftype)
        {
            // A new popup is opened only when none exists or the current one is no longer on the
            // popup stack, so a quick second tap does not stack a duplicate.
            if (popup == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popup))
            {
                popup = new popupAstroDetail(null);
                popup.reffamily = reftype;
                await chkPopResult();
            }
        }

        async void openPopupCommon(RefType reftype)
        {
            // Uses the same guard for popupAstroCommon and then passes the relation to
            // chkPopResultCommon.
            if (popupcommon == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popupcommon))
            {
                popupcommon = new popupAstroCommon(reftype);
                await chkPopResultCommon(reftype);
            }
        }
    }
}
