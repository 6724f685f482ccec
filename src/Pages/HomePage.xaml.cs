/*
 * Acts as the app's main menu page: it translates its labels, sends each tapped tile to its
 * feature page, and runs one-time startup work the first time it appears. On first appearance a
 * background task sets up the user's data folder, loads the "wt.txt" asset and the language list,
 * then sets `appear` so later appearances skip that work. Chart features with no chart loaded open
 * a birth-details popup. `chkPopResult` awaits that popup's result and records an "Ok" in
 * `blnOpen`. `OnAppearing` shows the popup again while its last result was "Open", "Save" or
 * "Place". Logging out clears all preferences and the user folder paths.
 */
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using torsaTro.Popups;
using torsaTro.Pages;
using torsaTro.Pages.Numerology;
using torsaTro.Service;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using torsaTro.AstroClasses;
using System.Diagnostics;
using System.IO;

namespace torsaTro.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HomePage : ContentPage
	{
		/// <summary>
		/// Birth-details popup shared by OnAppearing, SPS_Tapped and horoscope_Tapped; it is
		/// replaced only when null or no longer on the popup stack, so one instance is never pushed
		/// twice.
		/// </summary>
		PopupBD popup;
		/// <summary>
		/// `appear` becomes true only as the last step of the startup task, so a failed startup is
		/// retried on the next appearance; `blnOpen` is true once the popup closed with "Ok" and
		/// stops OnAppearing from reopening it.
		/// </summary>
		bool appear, blnOpen;
		/// <summary>
		/// Back presses since the page last appeared; OnAppearing resets it to 0 and the second
		/// press leaves the page.
		/// </summary>
		int backcount = 0;
		clsLanguage lang = new clsLanguage();

		public HomePage()
		{
			InitializeComponent();
			// Moves `outperpanel` to the top of `innergrid`'s z-order so it draws over the grid's
			// other children.
			innergrid.RaiseChild(outperpanel);

			clsGen.CurrentPage = "HomePage";
		}

		/// <summary>
		/// Each label text is looked up by an English key; combined captions join two lookups with
		/// a space, e.g. "Vastu" + " " + "Plot".
		/// </summary>
		private void LoadPgLanguage()
		{
			lblhoro.Text = clsLanguage.getLanguageString("Horoscope");
            lblmatch.Text = clsLanguage.getLanguageString("Match");
			lblsps.Text = clsLanguage.getLanguageString("SPS");
			lbltransitlagna.Text = clsLanguage.getLanguageString("Transit on Lagna");
			lblremedies.Text = clsLanguage.getLanguageString("Remedies");
            lblvastuplot.Text = clsLanguage.getLanguageString("Vastu") + " " + clsLanguage.getLanguageString("Plot");
			lblLoshu.Text = clsLanguage.getLanguageString("Lo-Shu");
            lblpred.Text = clsLanguage.getLanguageString("Predictions");
            lblhoroPred.Text = clsLanguage.getLanguageString("Predictions");
            lblaskQues.Text = clsLanguage.getLanguageString("Ask Question");
            lblSendMess.Text = clsLanguage.getLanguageString("Send Message");
            lbldmpred.Text = clsLanguage.getLanguageString("Daily & Monthly");
            lblpartner.Text = clsLanguage.getLanguageString("Partner/Love");
            lblveh.Text = clsLanguage.getLanguageString("Vehicle");
            lblhouse.Text = clsLanguage.getLanguageString("House");
            lblphone.Text = clsLanguage.getLanguageString("Phone");
            lblchkcompatibility.Text = clsLanguage.getLanguageString("Check Compatibility");
            lblvastucomp.Text = clsLanguage.getLanguageString("Vastu") + " " + clsLanguage.getLanguageString("Compass");
            lblLoshumaching.Text = clsLanguage.getLanguageString("Lo-Shu") + " " + clsLanguage.getLanguageString("Matching");
			lblcontact.Text = clsLanguage.getLanguageString("Contact Us");
			lblabout.Text = clsLanguage.getLanguageString("About Us");
			lbldashaphal.Text = clsLanguage.getLanguageString("Dasha Phal");
			lbllang.Text = clsLanguage.getLanguageString("Language");
			lblnumero.Text = clsLanguage.getLanguageString("Numerology");
			// The button key follows the current login state, "Logout" when logged in and "Login"
			// otherwise.
			btnLogout.Text = clsLanguage.getLanguageString(clsGen.isUserLogin ? "Logout" : "Login");
			lblHora.Text = clsLanguage.getLanguageString("Hora");
			lblShare.Text = clsLanguage.getLanguageString("Share");
			lblDailyLagna.Text = clsLanguage.getLanguageString("Daily Lagna");
			lblMuhurta.Text = clsLanguage.getLanguageString("Muhurta");
			lblsarvarthsiddhi.Text = clsLanguage.getLanguageString("Sarvartha Siddhi");
			lblamratsiddhi.Text = clsLanguage.getLanguageString("Amrit Siddhi");
			lblHinduParv.Text = clsLanguage.getLanguageString("Hindu Parv");
			lblLalkitab.Text = clsLanguage.getLanguageString("Predictions");
			lbllalkitab.Text = clsLanguage.getLanguageString("Lal Kitab");
			lblLalkitabvershphal.Text = clsLanguage.getLanguageString("Varsh Phal");
			lblvastu.Text = clsLanguage.getLanguageString("Vastu");
			lblgrahpribhasha.Text = clsLanguage.getLanguageString("Grah Paribhasha");
			lblTransgenDetailed.Text = clsLanguage.getLanguageString("Transit in House");
			lblTransitonlagna.Text = clsLanguage.getLanguageString("Transit in House Detailed");
			lblNamkaranvedic.Text = clsLanguage.getLanguageString("Naamkaran");
			lblNameSearch.Text = clsLanguage.getLanguageString("Name Search");
			lblTransHeading.Text = clsLanguage.getLanguageString("Transit");

		}

		/// <summary>
		/// Shows the loading overlay and then waits 200 ms; OnAppearing calls it without awaiting,
		/// so the delay does not hold up the caller.
		/// </summary>
		async Task startindicator()
		{
			DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
			await Task.Delay(200);
		}

		void stopindicator()
		{
			DependencyService.Get<IActivityIndicator>().HideLoadingPage();
		}

		protected override async void OnAppearing()
		{
            #region "Main Loader"
            try
            {
                backcount = 0;
                // Quick actions are shown only once a chart exists in `clsAstroCalc.pp`, the same
                // condition SPS_Tapped checks.
                Quickshow.IsVisible = clsAstroCalc.pp == null ? false : true;
                LoadApplicationSettings();

                // When offline the user must choose: "Continue" carries on with loading, "Exit"
                // ends the process at once.
                if (!clsGen.NetConnected)
                {
                    var result = await Application.Current.MainPage.DisplayAlert("Kundli Chakra 2021", "You are currently in offline mode, some features may not be available", "Continue", "Exit");
                    if (result == false)
                    {
                        Process.GetCurrentProcess().Kill();
                    }

                }
                var user = App.userdet;
                if (user != null)
                {
                    usrname.Text = user.Name;
                    email.Text = user.Email;
                    userdetailsPanel.IsVisible = true;
                }
                else
                {
                    // With no user the name line shows the trial's days-remaining text (tapping it
                    // opens registration) and the email is blanked. The panel is shown in both
                    // branches.
                    usrname.Text = clsGen.daysRemaining;
                    email.Text = "";
                    userdetailsPanel.IsVisible = true;
                }
            #endregion

                try
                {
                    // Startup runs only while `appear` is false, i.e. on the first appearance and
                    // again after btnLogout_Clicked_1 resets it.
                    if (!appear)
                    {
                        // Shown only on the very first launch of the installed app; the alert is
                        // not awaited, so loading starts behind it.
                        if (VersionTracking.IsFirstLaunchEver)
                        {
                            DisplayAlert("Kundli Chakra 2021", "Kundli Chakra app is provided free for limited time, and we are working hard to bring most of the features for you. However we keep on updating with new features and release it for you, thus you should update with latest updates. Incase for any inconvenience caused, is regretted. We are soon coming up with many new features.\nYou can email or whatsapp your valuable feedback and suggestions to help us bring it up with many features and your better experience with us.", "OK");
                        }

                        startindicator();
                        // The work runs off the UI thread; any exception passes through the await
                        // to the empty catch below and leaves `appear` false.
                        await Task.Run(async () => {
                            if (user != null)
                            {
                                // Data for a logged-in user is kept under the user's id. The
                                // first-run download happens only when the id is non-empty and
                                // `torsatrofile` does not exist yet, so it runs once per stored
                                // file.
                                clsAPItorsatromethods.createUserTorsaTroFolder(user.Userid);
                                if (!string.IsNullOrEmpty(user.Userid) && !File.Exists(clsAPItorsatromethods.torsatrofile))
                                {
                                    clsAPItorsatromethods.loadDataInFirstRun(user);
                                }
                            }
                            else
                            {
                                // Without a user, the shared "AllUsr" folder is used.
                                clsAPItorsatromethods.createUserTorsaTroFolder("AllUsr");
                            }

                            string datares = DependencyService.Get<IAppFiles>().readassets("wt.txt");
                            loadWt(datares);


                            lang.loadLangaugeAsync();

                            getOnLoad();
                            appear = true;
                        });
                        // Runs only after the background task has finished.
                        readAlertFile();
                    }
                }
                catch (Exception ex) { }
                finally
                {
                    // The finally block runs even when startup failed, so the button label, popup
                    // check and hiding of the loader always happen.
                    btnLogout.Text = clsGen.isUserLogin == false ? "Login" : "Logout";

                    // Only a closed popup is checked. A result of "Open", "Save" or "Place" shows
                    // the same popup again; "Ok" sets `blnOpen` and stops this; any other result
                    // leaves it closed.
                    if (blnOpen == false && popup != null && popup.PopupClosedTask.IsCompleted)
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
                    stopindicator();
                }
            }
            catch(Exception ex)
            {
                // Any failure in the outer block is passed as a message to
                // `clsApi.ChangeLoginSession`.
                clsApi.ChangeLoginSession(ex.Message);
            }
		}

		/// <summary>
		/// Compares versions by deleting the dots and reading the digits as one integer, e.g. store
		/// "1.0.5" → 105 against installed "1.0.4" → 104, so an update is offered. Declining exits
		/// the app, and any lookup or parse error is ignored.
		/// </summary>
		async void checkUpdate()
		{
			try
			{
				DependencyService.Get<IActivityIndicator>().UpdateText("Checking Updates...");
				string strspdata = clsApi.GetAndroidStoreAppVersion();
				string appversion = VersionTracking.CurrentVersion;
				int intspdata = Convert.ToInt32((strspdata.Replace(".", "")));
				int intappversion = Convert.ToInt32((appversion.Replace(".", "")));
				bool blnmatch = true;
				if (intspdata > intappversion)
				{
					blnmatch = false;
				}
				if (blnmatch == false)
				{
					var result = await Application.Current.MainPage.DisplayAlert("Update Available", "Do you want to update??", "Update Now", "Exit");
					if (result == true)
					{
                        // Sends the user to the app's store listing.
                        Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.elsato.kundliChakraPro2021"));
					}
					else
					{
						Environment.Exit(0);
					}
				}
			}
			catch (Exception error)
			{

			}
		}

		/// <summary>
		/// Pushes the popup with animation and waits until it closes. Only an "Ok" result sets
		/// `blnOpen`; any other result leaves it as the caller set it.
		/// </summary>
		async Task<bool> chkPopResult()
		{
			await PopupNavigation.Instance.PushAsync(popup, true);
			var result = await popup.PopupClosedTask;
			if (popup.PopupClosedTask.Result == "Ok")
				blnOpen = true;
			return blnOpen;
		}
		private void Trasnit_Tapped(object sender, EventArgs e)
		{
			// `blnopenDirect` is set so the transit page opens straight into its view.
			Navigation.PushAsync(new TransitPage() { Title = "Transit on Lagna", blnopenDirect = true });
		}

		private async void SPS_Tapped(object sender, EventArgs e)
		{
			// With no chart loaded, birth details are asked for first through popup mode 1; once a
			// chart exists, the page opens directly.
			if (clsAstroCalc.pp == null)
			{
				blnOpen = false;
				if (popup == null || (!PopupNavigation.Instance.PopupStack.Any(x => x == popup)))
				{
					popup = new PopupBD(1);
					await chkPopResult();
				}

			}
			else
			{
				Navigation.PushAsync(new kund() { Title = clsLanguage.getLanguageString("SPS") });
			}
		}

		/// <summary>
		/// Open horoscope with popup.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void horoscope_Tapped(object sender, EventArgs e)
		{
			// Waits 50 ms, then opens the birth-details popup in mode 0 without awaiting its
			// result.
			await Task.Delay(50);
			blnOpen = false;
			if (popup == null || (!PopupNavigation.Instance.PopupStack.Any(x => x == popup)))
			{
				popup = new PopupBD(0);
				chkPopResult();
			}
		}

		private void Compass_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new Compass());
		}

		private void Comingsoon_Tapped(object sender, EventArgs e)
		{
			DisplayAlert("Kundli Chakra 2021", "Coming Soon", "Ok");
		}

		private void matchmaking_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new matchMakingBD());
		}

		private void personaldetails_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new personaldet());
		}


		private void settings_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new settings());
		}


		private void aboutUs_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new AboutUs());
		}

		private void contactUs_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new ContactUs());
		}

		public async void Remeies_Tapped(object sender, EventArgs e)
		{
			// Remedies open only when the default language is Hindi; any other language gets a
			// notice instead.
			if (clsAppSettings.DefaultLanguage == language.Hindi)
			{
				Navigation.PushAsync(new RemediesCategory());
			}
			else
			{
				await DisplayAlert("Kundli Chakra 2021", "We are Working on other languages. Right Now remedies are available in hindi only", "Ok");
			}
		}

		public void VastuComp_Tapped(object sender, EventArgs e)
		{
			Navigation.PushAsync(new CompassPlot());
		}

		private void rbtn0_CheckedChanged(object sender, CheckedChangedEventArgs e)
		{

		}


		/// <summary>
		/// When `DBupdateDate` is stored, its language timestamp is compared with the server's. A
		/// newer server value reloads languages in the background. Otherwise the cached
		/// `LanguageData` JSON fills `clsLanguage.languagelst`, or a load runs if that cache is
		/// missing. Parse failures are ignored.
		/// </summary>
		void CheckDBUpdate()
		{
			if (Preferences.ContainsKey("DBupdateDate"))
			{
				clsValidateUser val = new clsValidateUser();
				string dblastupdate = Preferences.Get("DBupdateDate", "");
				string jsondata = clsApi.PostApijson("gen/getupdateinfo", JsonConvert.SerializeObject(val), "http://dev.horoscope-service.example/");

				try
				{
					UpdateInfo objupdate = JsonConvert.DeserializeObject<UpdateInfo>(jsondata);
					UpdateInfo dbupdate = JsonConvert.DeserializeObject<UpdateInfo>(dblastupdate);
					if (objupdate.UpdateLanguagetime > dbupdate.UpdateLanguagetime)
					{
						Task.Run(() =>
						{
							lang.loadLangaugeAsync();
						});
					}
					else if (clsGen.CheckPropertiesContains("LanguageData"))
					{
						string lng = Preferences.Get("LanguageData", "");
						clsLanguage.languagelst = JsonConvert.DeserializeObject<List<Language>>(lng);
					}
					else
					{
						lang.loadLangaugeAsync();
					}

				}
				catch (Exception)
				{
				}
			}
			else
			{
				// No stored update date, so languages are always reloaded in the background.
				Task.Run(() =>
				{
					lang.loadLangaugeAsync();
				});
			}
		}


		async void getOnLoad()
		{
			DateTime lastupdate = DateTime.Now;

			List<clsbanner> alerts = new List<clsbanner>();
			try
			{
				// IsBusy is cleared again in the finally block, so the page is never left busy.
				IsBusy = true;
			}
			catch (Exception)
			{
			}
			finally
			{
				this.IsBusy = false;
			}
		}

		void imgbannerClick(object sender, EventArgs e)
		{
			// The banner's `ClassId` holds the address opened in the in-app web view.
			string strurl = ((ImageButton)sender).ClassId.ToString();
			Application.Current.MainPage.Navigation.PushAsync(new DisplayWebView(strurl, "Web"));
		}

		async void loadCountries()
		{
			// The country list is fetched only when it is not yet cached, and is stored as JSON
			// under "countries".
			if (!Preferences.ContainsKey("countries"))
			{
				var countires = await ApiService.getCountryList();

				var dataconutries = JsonConvert.SerializeObject(countires);
				Preferences.Set("countries", dataconutries);
			}
		}

		private void rbtn1_CheckedChanged(object sender, CheckedChangedEventArgs e)
		{

		}

		private void btnLogout_Clicked(object sender, EventArgs e)
		{
			// Clears every preference and the user folder paths, then reruns OnAppearing. `appear`
			// stays true, so startup work is skipped.
			if (clsGen.isUserLogin == true)
			{
				Preferences.Clear();
				clsAPItorsatromethods.userdataFolder = "";
				clsAPItorsatromethods.offlineDataFolder = "";
				clsAPItorsatromethods.torsatrofoldersfile = "";
				OnAppearing();
			}
			else
			{
				// Not logged in: the login page replaces the whole main page, with no navigation
				// stack around it.
				Xamarin.Forms.Application.Current.MainPage = new loginuser(false);
			}
		}

		private void btnLogin_Clicked(object sender, EventArgs e)
		{
			Navigation.PushAsync(new loginuser(false));
		}

		private void btnRegister_Clicked(object sender, EventArgs e)
		{
			Navigation.PushAsync(new registeruser());
		}

		private async Task<bool> exitconfirmatin()
		{
			var result = await DisplayAlert("Kundli Chakra 2021", "Are you sure you want to Exit?", "Yes", "No");
			return result;
		}

		protected override bool OnBackButtonPressed()
		{
			// Any open popups are closed and the back press is consumed.
			if (Rg.Plugins.Popup.Services.PopupNavigation.PopupStack.Count > 0)
			{
				Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync(true);
				return true;
			}

			// The first press only shows a toast and counts it; the second (`backcount` 1) goes to
			// the base handler.
			if (backcount == 1)
				return base.OnBackButtonPressed();

			DependencyService.Get<IToastMessage>().Show("Press Again to Exit");
			backcount += 1;
			return true;
		}

        private void btnLogout_Clicked_1(object sender, EventArgs e)
        {
            if (clsGen.isUserLogin)
            {
                // Resetting `appear` makes the next appearance redo startup for whichever user
                // logs in next.
                appear = false;
                Preferences.Clear();
                App.userdet = null;
                clsAPItorsatromethods.userdataFolder = "";
                clsAPItorsatromethods.offlineDataFolder = "";
                clsAPItorsatromethods.torsatrofoldersfile = "";
                clsGen.isUserLogin = false;
                // The login page becomes the new root inside a NavigationPage, so back cannot
                // return to this page.
                Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new loginuser(false));
            }
            else
            {
                // Not logged in, so login is pushed on top and back returns here.
                Navigation.PushAsync(new loginuser(false));
            }
        }

        private void loshugrid_CLick(object sender, EventArgs e)
        {
            // `directlyopen` is set so the Lo-Shu grid page opens straight into its view.
            Navigation.PushAsync(new pgLoshuGrid { directlyopen = true });
        }

        private void hosephone_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new pgMatchPartnerByVehHouseno());
        }
    }
}
