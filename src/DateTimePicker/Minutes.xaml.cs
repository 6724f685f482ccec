/*
 * A grid of sixty minute buttons that keeps the last tapped one highlighted and forwards each tap,
 * plus next, previous and cancel, as events for the hosting picker to act on.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.DateTimePicker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Minutes : ContentView
    {
        Button btnCurrent;
        Button btnPrevious;
        public event EventHandler btnMinutes;
        public event EventHandler btnNextChange;
        public event EventHandler btnPreviousChange;
        public event EventHandler btnClose;
        public Minutes()
        {
            InitializeComponent();
            // One button per value 0 to 59, six to a row.
            for (int i = 0; i < 60; i++)
            {
                Button btn = new Button { Text = i.ToString(), HorizontalOptions = LayoutOptions.CenterAndExpand, WidthRequest = 50, HeightRequest = 50, BackgroundColor = Color.Transparent, TextColor = Color.Black, FontSize = 20, VerticalOptions = LayoutOptions.Center };
                btn.Clicked += Button_Clicked;
                // The column is i mod 6 and the row is i div 6, giving ten rows; minute 37 lands
                // in column 1, row 6.
                gridMinutes.Children.Add(btn, i % 6, i / 6);
            }
        }
        private void btnNext_Click(object sender, EventArgs e)
        {
            btnNextChange?.Invoke(this, EventArgs.Empty);
        }
        private void btnCancel(object sender, EventArgs e)
        {
            // The cancel button and its args are passed through unchanged, whereas next and
            // previous report this view with empty args.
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
            // btnPrevious tracks the highlighted button. On the first tap it is empty and takes
            // the tapped one. On a later tap of a different button, the old one returns to
            // transparent, so exactly one stays green. Tapping the same button again changes
            // nothing.
            if (btnPrevious == null)
            {
                btnPrevious = btn;
                btnPrevious.BackgroundColor = Color.LightGreen;
            }
            if (btnPrevious != btnCurrent)
            {
                btnPrevious.BackgroundColor = Color.Transparent;
                btnPrevious = btn;
            }
            // The sender is the tapped button, whose Text holds 0 to 59.
            btnMinutes?.Invoke(sender, e);
        }
    }
}
