/*
 * A date-picker view that passes its button clicks on to subscribers through three events and
 * keeps a light-green highlight on the last clicked date button. Button_Clicked tracks the current
 * and previous buttons so that only one of them stays highlighted.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.DateTimePicker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Date : ContentView
    {

        public event EventHandler btnDateChange;
        public event EventHandler btnNextChange;
        public event EventHandler btnClose;
        private Button btnCurrent;
        /// <summary>
        /// Holds the button highlighted before the current click, so its colour can be cleared when
        /// another button is clicked.
        /// </summary>
        private Button btnPrevious;
        public Date()
        {
            InitializeComponent();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // With no subscriber the event is null, so the check skips the call instead of
            // throwing.
            if (btnNextChange != null)
                btnNextChange(sender, e);
        }

        private void btnCancel(object sender, EventArgs e)
        {
            if (btnClose != null)
                btnClose(sender, e);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            btnCurrent = button;
            btnCurrent.BackgroundColor = Color.LightGreen;
            if (btnPrevious == null)
            {
                btnPrevious = button;
                btnPrevious.BackgroundColor = Color.LightGreen;
            }
            // On the first click both fields hold the same button, so this is skipped. Clicking a
            // different button clears the old highlight, while clicking the same button again
            // leaves it green.
            if (btnPrevious != btnCurrent)
            {
                btnPrevious.BackgroundColor = Color.Transparent;
                btnPrevious = button;
            }
            if (btnDateChange != null)
                btnDateChange(sender, e);
        }
    }
}
