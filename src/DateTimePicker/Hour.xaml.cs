/*
 * Shows hour buttons and turns their clicks into public events for a subscriber. The navigation
 * and cancel handlers forward clicks only when something has subscribed. Hour clicks also move a
 * single light-green highlight to the most recently clicked button.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.DateTimePicker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Hour : ContentView
    {
        Button btnCurrent;
        /// <summary>
        /// Holds the button that is currently highlighted, so the next hour click can clear it.
        /// </summary>
        Button btnPrevious;
        public event EventHandler btnHourChange;
        public event EventHandler btnNextChange;
        public event EventHandler btnPreviousChange;
        public event EventHandler btnClose;
        public Hour()
        {
            InitializeComponent();
        }
        private void btnNext_Click(object sender, EventArgs e)
        {
            if (btnNextChange != null)
            {
                btnNextChange(sender, e);
            }
        }
        private void btnCancel(object sender, EventArgs e)
        {
            if (btnClose != null)
            {
                btnClose(sender, e);
            }
        }
        private void btnPrevious_Click(object sender, EventArgs e)
        {
            if (btnPreviousChange != null)
            {
                // Unlike the other handlers, this one passes the view itself and empty args, not
                // the clicked button.
                btnPreviousChange(this, EventArgs.Empty);
            }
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

            // For example, clicking A and then B turns A transparent and stores B. Clicking B
            // again leaves it green.
            if (btnPrevious != btnCurrent)
            {
                btnPrevious.BackgroundColor = Color.Transparent;
                btnPrevious = btn;
            }
            if (btnHourChange != null)
            {
                btnHourChange(sender, e);
            }
        }
    }
}
