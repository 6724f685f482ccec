/*
 * A grid of year buttons from 1900 to 2100 that keeps the last tapped year highlighted and raises
 * it as btnYearChange, with next, previous and cancel forwarded as their own events.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.DateTimePicker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Year : ContentView
    {
        Button btnCurrent;
        Button btnPrevious;
        public event EventHandler btnYearChange;
        public event EventHandler btnNextChange;
        public event EventHandler btnPreviousChange;
        public event EventHandler btnClose;
        public Year()
        {
            InitializeComponent();
            // One button per year, four to a row, 1900 to 2100.
            for (int year = 1900; year <= 2100; year++)
            {
                // Unlike the minute and second buttons, no width or height is requested, so each
                // size follows the text and the grid.
                Button btn = new Button { Text = year.ToString(), HorizontalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.Transparent, TextColor = Color.Black, FontSize = 18, VerticalOptions = LayoutOptions.Center };
                btn.Clicked += Button_Clicked;
                // The offset from 1900 gives the column as offset mod 4 and the row as offset div
                // 4. For 1987 the offset is 87, giving column 3, row 21. 2100 alone fills row 50,
                // so there are 51 rows of 201 buttons.
                gridYears.Children.Add(btn, (year - 1900) % 4, (year - 1900) / 4);
            }
        }
        private void btnNext_Click(object sender, EventArgs e)
        {
            btnNextChange?.Invoke(this, EventArgs.Empty);
        }
        private void btnCancel(object sender, EventArgs e)
        {
            btnClose?.Invoke(sender, e);
        }
        private void btnPrevious_Click(object sender, EventArgs e)
        {
            btnPreviousChange?.Invoke(this, EventArgs.Empty);
        }
        private void Button_Clicked(object sender, EventArgs e)
        {
            var btn = (Button)sender;
            btnCurrent = btn;
            btnCurrent.BackgroundColor = Color.LightGreen;
            if (btnPrevious == null)
            {
                btnPrevious = btn;
                btnPrevious.BackgroundColor = Color.LightGreen;
            }
            // The old highlight is reset only when a different year is tapped; the first tap has
            // already made btnPrevious the tapped button, so this step is skipped then.
            if (btnPrevious != btnCurrent)
            {
                btnPrevious.BackgroundColor = Color.Transparent;
                btnPrevious = btn;
            }
            // The sender is the tapped year button, so a handler reads the year from its Text.
            btnYearChange?.Invoke(sender, e);
        }
    }
}
