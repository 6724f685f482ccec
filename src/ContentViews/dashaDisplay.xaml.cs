/*
 * Builds a three-column grid that shows a dasha table from a 2D string array. Two heading rows
 * hold a name with a year count and the overall period. Below them, each array row becomes one
 * grid row, starting at grid row 2. Column 0 of the array is mapped through DashaPlSeq to an index
 * into PlNames. The showtime flag decides whether columns 1 and 2 show a from–to date pair or a
 * date plus raw text.
 */
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace torsaTro.ContentViews
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class dashaDisplay : ContentView
	{
		string[] DashaplNames;
		int[] DashaPlSeq;
		string[] PlNames;
		public dashaDisplay (string[,] arrDasha, DateTime startingDate, string[] DahsaPLnames, bool showtime = false)
		{
			InitializeComponent ();
			PlNames = AstroClasses.clsAstroCalc.getPlanetNames (true);
			// Maps a dasha index from array column 0 to an index into PlNames; getDashaPLName and
			// the int overload of addTexBlock chain these two lookups.
			DashaPlSeq = AstroClass.Dasavimyogini.PlanetSeq;
			int outerlength = arrDasha.GetLength (0);
			DashaplNames = DahsaPLnames;
			// DateTime.MinValue means no start date: the heading gets a blank instead of a year
			// count, and the first row's start cell is empty.
			string starting = DateTime.MinValue == startingDate ? "" : ConvertDatetimetoString (startingDate);
			// The end date is column 1 of the last row, so an empty array throws here (index -1).
			DateTime ending = Convert.ToDateTime (arrDasha [outerlength - 1, 1]);
			// The count subtracts years only; for example, a start of 30/11/2020 and an end of
			// 15/01/2030 gives "10 Year".
			string textheading = PlNames [getDashaPLName (Convert.ToInt16 (arrDasha [0, 0]))] + " - " + (string.IsNullOrEmpty (starting) ? " " :
				(ending.Year - startingDate.Year).ToString () + " Year");
			string textperiod =  clsLanguage.getLanguageString ("Period") + ": " + starting + " - " + ConvertDatetimetoString (ending);
			AddHeading (textheading, textperiod);
			loadControl (arrDasha, starting, outerlength, showtime);
		}
		int getDashaPLName(int index)
		{
			return DashaPlSeq [index];
		}
		private void loadControl(string[,] dasha, string starting, int outerlength, bool showtime)
		{
			// Without showtime, each row runs from the previous row's end date to its own, and the
			// first row starts at the given starting date.
			if (!showtime) {
				addTexBlock (2, 1, starting);
			}
			for (int i = 0; i < outerlength; i++) {
				addTexBlock (i + 2, 0, getDashaPLName (Convert.ToInt16 (dasha [i, 0])));
				if (!showtime) {
					addTexBlock (i + 2, 2, ConvertDatetimetoString (Convert.ToDateTime (dasha [i, 1])));
					if (i != 0) {
						addTexBlock (i + 2, 1, ConvertDatetimetoString (Convert.ToDateTime (dasha [i - 1, 1])));
					}
				} else {
					// With showtime, the array needs a third column; its text is shown as it is.
					addTexBlock (i + 2, 1, ConvertDatetimetoString (Convert.ToDateTime (dasha [i, 1])));
					addTexBlock (i + 2, 2, dasha [i, 2]);
				}
			}
		}
		void addTexBlock(int row, int col, int plno)
		{
			Label label = new Label ();
			label.Text = PlNames[plno];
			label.Padding = new Thickness (5);
			Grid.SetRow (label, row);
			Grid.SetColumn (label, col);
			maingrid.Children.Add (label);
		}
		void addTexBlock(int row, int col, string text)
		{
			Label label = new Label ();
			label.Text = text;
			label.Padding = new Thickness (5);
			Grid.SetRow (label, row);
			Grid.SetColumn (label, col);
			maingrid.Children.Add (label);
		}
		string ConvertDatetimetoString(DateTime dt)
		{
			return dt.ToString ("dd/MM/yyyy");
		}
		void AddHeading(string textheading, string textperiod)
		{
			// The negative bottom margin pulls the period label up against the heading.
			Label label = new Label { Text = textheading, FontSize = 20, Background = Brush.AliceBlue, 
				Padding = new Thickness(5, 5, 5, 5), Margin=new Thickness(0,0,0,-5) };
			Grid.SetRow (label, 0);
			Grid.SetColumnSpan (label, 3);
			Grid.SetColumn (label, 0);
			maingrid.Children.Add (label);
			label = new Label { Text = textperiod, FontSize=14, Background = Brush.AliceBlue, Padding = new Thickness (5) };
			Grid.SetRow (label, 1);
			Grid.SetColumnSpan (label, 3);
			Grid.SetColumn (label, 0);
			maingrid.Children.Add (label);
		}
	}
}
