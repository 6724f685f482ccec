/*
 * Lets a user pick one first person and any number of second persons, then moves on to a
 * match-making view. Each person comes either from the shared PopupBD, whose closed-task result
 * chkPopResult checks, or from the openTorsatro page, whose choice comes back through
 * Application.Current.Properties and is read in OnAppearing while blnOpen is set. Second-person
 * rows live in lstSecondPerson as display text, with index naming the row being filled, and
 * torsatroVals holds the records of the filled rows in row order. On submit, bd1 and the topmost
 * record are combined into one serialized record, and the whole list goes on to the next page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Extensions;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using torsaTro.Popups;
using torsaTro.Models;
using torsaTro.Gen_Classes;

using static Xamarin.Essentials.Permissions;
using Xamarin.Essentials;
using Newtonsoft.Json;

namespace torsaTro.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class matchMakingBD : ContentPage
	{
		/// <summary>
		/// False until the first OnAppearing has run; that run loads the stored record and adds the
		/// first empty row, and every later appearance takes the return-handling branch instead.
		/// </summary>
		public bool appear = false;
		/// <summary>
		/// One popup instance serves both persons; its blnSecondPerson flag decides whether an Ok
		/// result goes to bd1 or into a row.
		/// </summary>
		PopupBD popup = new PopupBD(2);

		torsatro bd1, bd2;

		/// <summary>
		/// blnOpen is set just before the open page is pushed, so the next appearance reads the
		/// selection that page left; blnSubmit makes the appearance after returning from the
		/// match-making view do nothing.
		/// </summary>
		bool blnOpen, blnSubmit;
		/// <summary>
		/// Slot in lstSecondPerson (and torsatroVals) that the next popup or open result for a
		/// second person is written into.
		/// </summary>
		int index;

		/// <summary>
		/// Display text per row, with an empty string for a row not yet filled; the collection view
		/// is bound to it.
		/// </summary>
		ObservableCollection<string> lstSecondPerson = new ObservableCollection<string>();
        /// <summary>
        /// Records for filled rows only, top to bottom, so its count can be smaller than the row
        /// count.
        /// </summary>
        public List<torsatro> torsatroVals = new List<torsatro>();
        public matchMakingBD()
		{
			InitializeComponent();

			BindingContext = this;

			cvSecondPerson.ItemsSource = lstSecondPerson;
			clsGen.CurrentPage = "matchMakingBD";

            loadlang();
			
		}
		private void loadlang()
		{
			lblFirstPerson.Text = clsLanguage.getLanguageString("First Person");
			lbsecondperson.Text = clsLanguage.getLanguageString("Second Person");
			btnOpen.Text = clsLanguage.getLanguageString("Open");
			btAddNew.Text = clsLanguage.getLanguageString("New");
			btnAddNewSecondPerson.Text = clsLanguage.getLanguageString("Add More");
			btnSubmit.Text = clsLanguage.getLanguageString("Continue") + " >";
			Title = clsLanguage.getLanguageString("Match Making");
		}
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			if (blnSubmit)
			{
				blnSubmit = false;
				return;
			}

			if (appear)
			{
				if (!blnOpen)
				{
					try
					{
						// A popup that closed with Open, Save or Place is shown again; all three
						// results lead to the same call.
						if (popup.PopupClosedTask != null && popup.PopupClosedTask.IsCompleted && popup.PopupClosedTask.Result == "Open")
						{
							chkPopResult();
							return;
						}
						else if (popup.PopupClosedTask != null && popup.PopupClosedTask.IsCompleted && popup.PopupClosedTask.Result == "Save")
						{
							chkPopResult();
							return;
						}
						else if (popup.PopupClosedTask != null && popup.PopupClosedTask.IsCompleted && popup.PopupClosedTask.Result == "Place")
						{
							chkPopResult();
							return;
						}
					}
					catch (Exception ex)
					{

					}
				}
				else
				{
					// Only one selection key is read per appearance, and the male key wins if both
					// are present; each key is removed once used so it is not applied twice.
					if (Application.Current.Properties.ContainsKey("SelectedTorsaTroMale"))
					{
						bd1 = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["SelectedTorsaTroMale"].ToString());
						
						setValues(bd1, lblFirstPerson);
						Application.Current.Properties.Remove("SelectedTorsaTroMale");
					}
					else if (Application.Current.Properties.ContainsKey("SelectedTorsaTroFemale"))
					{
						bd2 = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["SelectedTorsaTroFemale"].ToString());
						// The female selection fills the row named by index, which was set when
						// that row's open button was pressed.
						addToCollection(bd2);
						Application.Current.Properties.Remove("SelectedTorsaTroFemale");
					}
					blnOpen = false;
				}
			}
			else
			{
				// On first appearance a record stored under bd, if any, becomes the first person,
				// and one empty second-person row is added.
				if (Application.Current.Properties.ContainsKey("bd"))
				{
					string dtb = Application.Current.Properties["bd"].ToString();
					bd1 = JsonConvert.DeserializeObject<torsatro>(dtb);					
					setValues(bd1, lblFirstPerson);
				}

				lstSecondPerson.Insert(0, "");
				appear = true;
			}


		}
		/// <summary>
		/// Flattens two records into one, with M-prefixed fields from the first person and
		/// F-prefixed fields from the second.
		/// </summary>
		clsTorsatroMM getbdMM(torsatro bdfirst, torsatro bdSecond)
		{
			DateTime tme = DateTime.Now;
			clsTorsatroMM mm = new clsTorsatroMM();
			
			mm.MName = bdfirst.Name;
			mm.MDate = bdfirst.Date;
			mm.MMonth = bdfirst.Month;
			mm.MYear = bdfirst.Year;
			mm.MHour = bdfirst.Hour;
			mm.MMinutes = bdfirst.Minutes;
			mm.MSeconds = bdfirst.Seconds;
			mm.MTimeZone = bdfirst.TimeZone;
			mm.MLattitude = bdfirst.Lattitude;
			mm.MLongitude = bdfirst.Longitude;
			mm.MPlace = bdfirst.Place;
			mm.MWarTimeHour = bdfirst.WarTimeHour;
			mm.MWarTimeMin = bdfirst.WarTimeMin;
			mm.MWartimeSign = bdfirst.WartimeSign;
			mm.Mayanmasa = bdfirst.ayanmasa;
			mm.Mtruerahuketu = bdfirst.truerahuketu;

			mm.MCountry = bdfirst.Country;
			mm.MPlace = bdfirst.Place;
			mm.MCity = bdfirst.City;

			mm.FName = bdSecond.Name;
			mm.FDate = bdSecond.Date;
			mm.FMonth = bdSecond.Month;
			mm.FYear = bdSecond.Year;
			mm.FHour = bdSecond.Hour;
			mm.FMinutes = bdSecond.Minutes;
			mm.FSeconds = bdSecond.Seconds;
			mm.FTimeZone = bdSecond.TimeZone;
			mm.FLattitude = bdSecond.Lattitude;
			mm.FLongitude = bdSecond.Longitude;
			mm.FPlace = bdSecond.Place;

			mm.FCountry = bdSecond.Country;
			mm.FPlace = bdSecond.Place;
			mm.FCity = bdSecond.City;

			mm.FWarTimeHour = bdSecond.WarTimeHour;
			mm.FWarTimeMin = bdSecond.WarTimeMin;
			mm.FWartimeSign = bdSecond.WartimeSign;
			mm.Fayanmasa = bdSecond.ayanmasa;
			mm.Ftruerahuketu = bdSecond.truerahuketu;
			// Rebuilding from parts drops the sub-second part of the current time, so 10:15:30.742
			// becomes 10:15:30.
			mm.transitTime = new DateTime(tme.Year, tme.Month, tme.Day, tme.Hour, tme.Minute, tme.Second);



			return mm;
		}
		async void btAddNew_Clicked(object sender, EventArgs e)
		{
			// Hands the current first-person record to the popup and marks it as first-person, so
			// an Ok result replaces bd1 and the label text.
			popup.bd = bd1;
			popup.blnSecondPerson = false;
            chkPopResult();
		}
		private async void chkPopResult()
		{
			// Waits for the popup to close; only an Ok result is applied, and blnSecondPerson
			// picks its target.
			await PopupNavigation.Instance.PushAsync(popup, true);
			await popup.PopupClosedTask;

			if (popup.PopupClosedTask.Result == "Ok")
			{
				torsatro bd = popup.bd;

				if (!popup.blnSecondPerson)
				{
					bd1 = bd;
					setValues(bd, lblFirstPerson);
				}
				else
				{
					bd2 = bd;
					addToCollection(bd);
				}

			}
		}

		private async void btAddNewSecond_Clicked(object sender, EventArgs e)
		{
			string value = ((Button)sender).CommandParameter as string;
			// A null parameter leaves index at its last value. IndexOf returns the first row with
			// equal text, so any empty row's button targets the topmost empty row.
			if (value != null)
			{
				index = lstSecondPerson.IndexOf(value);
			}
			popup.blnSecondPerson = true;
			chkPopResult();
		}

		private void btnSubmit_Clicked(object sender, EventArgs e)
		{
			if (bd1 == null)
			{
				DisplayAlert("Kundli Chakra Lite", "Select First Person's Data", "Ok");
				return;
			}
			// Only torsatroVals counts here; a visible row text alone is not enough to continue.
			if (torsatroVals.Count <= 0)
			{
				DisplayAlert("Kundli Chakra Lite", "Select Second Person's Data", "Ok");
				return;
			}

			// Set before navigating so the appearance on return skips all reloading; the topmost
			// filled row's record is the one paired with bd1.
			blnSubmit = true;
			bd2 = torsatroVals[0];
			
			Application.Current.Properties["bdMM"] = JsonConvert.SerializeObject(getbdMM(bd1,bd2));

			MatchMakingcarousel mm = new MatchMakingcarousel(torsatroVals, bd1);
			Navigation.PushAsync(mm);
		}

		private void setValues(torsatro bd, Label lb)
		{
			// Two lines of text: name with day/month/year and hour:minutes:seconds, then place,
			// city and country.
			lb.Text = bd.Name + "  " + bd.Date + "/" + bd.Month + "/" + bd.Year + " " + bd.Hour + ":" + bd.Minutes + ":" + bd.Seconds + "\n";
			lb.Text = lb.Text +  bd.Place + " " + bd.City + " " + bd.Country;
		}
		private void addToCollection(torsatro bd)
		{
			// Same text that setValues builds; it becomes the row's content and also what IndexOf
			// matches when that row's buttons are pressed.
			string dtTime = bd.Name + "  " + bd.Date + "/" + bd.Month + "/" + bd.Year + " " + bd.Hour + ":" + bd.Minutes + ":" + bd.Seconds + "\n";
            dtTime = dtTime + bd.Place + " " + bd.City + " " + bd.Country;
			// Records exist only for filled rows, in row order, so a row's record sits after the
			// records of the filled rows above it; a row filled before has its record replaced.
			int pos = lstSecondPerson.Take(index).Count(x => x != "");
			// For rows ["", "A", "", "B"] with index 2, pos is 1 because only A above is filled;
			// the row was empty, so the record is inserted at 1, between the records of A and B.
			bool filled = lstSecondPerson[index] != "";
			lstSecondPerson.RemoveAt(index);
			lstSecondPerson.Insert(index, dtTime);
			// Clearing and resetting ItemsSource makes the view rebuild from the list.
			cvSecondPerson.ItemsSource = null;
			cvSecondPerson.ItemsSource = lstSecondPerson;
			if (filled)
				torsatroVals[pos] = bd;
			else
				torsatroVals.Insert(pos, bd);
		}

		private void btnOpen_Clicked(object sender, EventArgs e)
		{
			open("Male");
		}

		private void btnOpen2_Clicked(object sender, EventArgs e)
		{
		
			string value = ((Button)sender).CommandParameter.ToString();
			// The row is found by its text, so as with the add button, rows with equal text
			// resolve to the first match.
			index = (lstSecondPerson).IndexOf(value);
			open("Female");
		}

		private void btnAddNewSecondPerson_Clicked(object sender, EventArgs e)
		{
			// New rows go to the top, which shifts every existing row's index by one; records
			// follow the filled rows' order, so they keep their places.
			lstSecondPerson.Insert(0,"");
		}

		private void btnSaveGroup_Clicked(object sender, EventArgs e)
		{

		}

		private void btnOpenGroup_Clicked(object sender, EventArgs e)
		{

		}
		private void imgHome_Tapped(object sender, EventArgs e)
		{
			Navigation.PopToRootAsync();
		}

		async void open(string type)
		{
			// Without the stored login key the user is sent to the login page and nothing is
			// opened.
			if(Preferences.ContainsKey("LoginCredential"))
			{
				// A failed permission check stops here, before blnOpen is set, so the next
				// appearance does not look for a selection.
				bool blnPermission = await clsGen.checkPermission();
				if (!blnPermission)
				{
					return;
				}

				blnOpen = true;
				openTorsatro obd = new openTorsatro(type);
				await this.Navigation.PushAsync(obd);
			}
			else
			{
				Navigation.PushAsync(new loginuser(true));
			}
		}

		protected override bool OnBackButtonPressed()
		{
			// While the popup is shown, back closes it, and returning true keeps this page open.
			if (popup.IsVisible && PopupNavigation.PopupStack.Count > 0)
			{
				Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
				return true;
			}
			else
			{
				return base.OnBackButtonPressed();
			}
		}
	}
}
