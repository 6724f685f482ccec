using System;
using System.Collections.Generic;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using Xamarin.Forms;

namespace torsaTro.ContentViews
{
	public partial class viewYogniDasha : ContentView
	{
		/// <summary>
		/// Color is cleared even when the box isn't in mainGrid; Remove then does nothing.
		/// </summary>
		void cqf(BoxView x) { x.Color = Color.Transparent; mainGrid.Children.Remove(x); }

		/// <summary>
		/// The eight yoginis in their order, with the lord (planet number) and years of each;
		/// one round takes 36 years.
		/// </summary>
		static readonly string[] yoginiNames = { "Mangala", "Pingala", "Dhanya", "Bhramari", "Bhadrika", "Ulka", "Siddha", "Sankata" };
		static readonly int[] yoginiLords = { 2, 1, 5, 3, 4, 7, 6, 8 };
		static readonly int[] yoginiYears = { 1, 2, 3, 4, 5, 6, 7, 8 };

		DateTime birth;
		List<int> mdYogini = new List<int>();
		List<DateTime> mdStart = new List<DateTime>();
		string[] plnames;
		BoxView highlight;

		/// <summary>
		/// Yogini maha dashas of the loaded chart from birth to its 120th year. The birth
		/// yogini is (Moon's nakshatra number + 3) mod 8 (0 counting as Sankata); its balance is
		/// the part of the nakshatra the Moon has still to run. A year is 365.25 days.
		/// </summary>
		void loadDasha()
		{
			var bd = clsAstroCalc.currentBirthdta;
			birth = new DateTime(Convert.ToInt32(bd.Year), Convert.ToInt32(bd.Month), Convert.ToInt32(bd.Date),
				Convert.ToInt32(bd.Hour), Convert.ToInt32(bd.Minutes), Convert.ToInt32(bd.Seconds));
			plnames = clsAstroCalc.getPlanetNames();

			double naklength = 360.0 / 27;
			double moon = clsAstroCalc.norm(clsAstroCalc.pp[3]);
			int nak = clsAstroCalc.GetNakNum(moon);
			int first = ((nak + 3) % 8 + 7) % 8;
			double elapsed = (moon - (nak - 1) * naklength) / naklength;

			DateTime start = birth.AddDays(-elapsed * yoginiYears[first] * 365.25);
			for (int i = first; start < birth.AddYears(120); i = (i + 1) % 8)
			{
				mdYogini.Add(i);
				mdStart.Add(start);
				start = start.AddDays(yoginiYears[i] * 365.25);
			}
			mdStart.Add(start);
			plotMahaDasha();
		}

		/// <summary>
		/// One row per maha dasha; the first starts at birth. A tap on a row opens its antar
		/// dashas.
		/// </summary>
		void plotMahaDasha()
		{
			clearGrid(clsLanguage.getLanguageString("Yogini Dasha"), null);
			for (int i = 0; i < mdYogini.Count; i++)
			{
				int md = i;
				DateTime from = i == 0 ? birth : mdStart[i];
				addRow(mdYogini[i], from, mdStart[i + 1], i + 1, (s, e) => plotAntarDasha(md));
			}
		}

		/// <summary>
		/// The eight antar dashas of maha dasha index md, starting with its own yogini; each
		/// takes (maha years x antar years / 36) years. A tap on the heading goes back.
		/// </summary>
		void plotAntarDasha(int md)
		{
			int yogini = mdYogini[md];
			clearGrid(clsLanguage.getLanguageString(yoginiNames[yogini]) + " - " + clsLanguage.getLanguageString("Antar Dasha"), (s, e) => plotMahaDasha());
			DateTime start = mdStart[md];
			for (int j = 0; j < 8; j++)
			{
				int ad = (yogini + j) % 8;
				DateTime end = start.AddDays(yoginiYears[yogini] * yoginiYears[ad] / 36.0 * 365.25);
				addRow(ad, start, end, j + 1, null);
				start = end;
			}
		}

		void clearGrid(string heading, EventHandler headingTapped)
		{
			if (highlight != null)
				cqf(highlight);
			highlight = null;
			mainGrid.Children.Clear();
			mainGrid.RowDefinitions.Clear();

			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			var lblHeading = new Label { Text = heading, FontSize = 18, Background = Brush.AliceBlue, Padding = new Thickness(5) };
			if (headingTapped != null)
			{
				lblHeading.TextColor = Color.Blue;
				var tap = new TapGestureRecognizer();
				tap.Tapped += headingTapped;
				lblHeading.GestureRecognizers.Add(tap);
			}
			mainGrid.Children.Add(lblHeading, 0, 4, 0, 1);

			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			string[] captions = { "Yogini", "Lord", "Start", "End" };
			for (int c = 0; c < 4; c++)
				mainGrid.Children.Add(new Label { Text = clsLanguage.getLanguageString(captions[c]), FontAttributes = FontAttributes.Bold, Padding = new Thickness(5) }, c, 1);
		}

		/// <summary>
		/// Adds one period below the header rows; the period running today is shaded.
		/// </summary>
		void addRow(int yogini, DateTime from, DateTime to, int index, EventHandler tapped)
		{
			int row = index + 1;
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			if (clsGen.dateFallsBetween(DateTime.Now, from, to))
			{
				highlight = new BoxView { Color = Color.FromHex("#e7ff89") };
				mainGrid.Children.Add(highlight, 0, 4, row, row + 1);
			}
			mainGrid.Children.Add(new BoxView { Color = Color.Black, HeightRequest = 1, VerticalOptions = LayoutOptions.Start }, 0, 4, row, row + 1);

			var lblYogini = new Label { Text = clsLanguage.getLanguageString(yoginiNames[yogini]), Padding = new Thickness(5) };
			if (tapped != null)
			{
				lblYogini.TextColor = Color.Blue;
				var tap = new TapGestureRecognizer();
				tap.Tapped += tapped;
				lblYogini.GestureRecognizers.Add(tap);
			}
			mainGrid.Children.Add(lblYogini, 0, row);
			mainGrid.Children.Add(new Label { Text = plnames[yoginiLords[yogini]], TextColor = clsGen.getPlanetColor(yoginiLords[yogini]), Padding = new Thickness(5) }, 1, row);
			mainGrid.Children.Add(new Label { Text = from.ToString("dd-MM-yyyy"), Padding = new Thickness(5) }, 2, row);
			mainGrid.Children.Add(new Label { Text = to.ToString("dd-MM-yyyy"), Padding = new Thickness(5) }, 3, row);
		}
	}
}
