/*
 * A month-picker view that turns its button clicks into events. Cancel, next and previous clicks
 * raise btnClose, btnNextChange and btnPreviousChange. A month button click highlights that
 * button, clears the one highlighted before it, and then raises btnMonthChange.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.DateTimePicker
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Month : ContentView
    {
        /// <summary>
        /// The last highlighted month button. It is null until the first month click.
        /// </summary>
        Button btnPrevious;
        Button btnCurrent;
        public Month()
        {
            InitializeComponent();


        }
        public event EventHandler btnMonthChange;
        public event EventHandler btnNextChange;
        public event EventHandler btnPreviousChange;
        public event EventHandler btnClose;
        private void btnCancel(object sender, EventArgs e)
        {
            btnClose?.Invoke(sender, e);
        }
        private void btnNext_Click(object sender, EventArgs e)
        {
            // Unlike btnCancel, this passes the view itself as sender, not the clicked button.
            btnNextChange?.Invoke(this, EventArgs.Empty);

        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            btnPreviousChange?.Invoke(this, EventArgs.Empty);

        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Button btnSelected = (Button)sender;
            btnCurrent = btnSelected;
            btnCurrent.BackgroundColor = Color.LightGreen;
            // On the first click, btnPrevious is null, so it takes the clicked button and the
            // check below is skipped. On later clicks of a different button, the old one turns
            // transparent.
            if (btnPrevious == null)
            {
                btnPrevious = btnSelected;
                btnPrevious.BackgroundColor = Color.LightGreen;
            }
            if (btnPrevious != btnCurrent)
            {
                btnPrevious.BackgroundColor = Color.Transparent;
                btnPrevious = btnSelected;
            }
            // The sender stays the clicked button, so handlers can tell which button was chosen.
            btnMonthChange?.Invoke(sender, e);
        }
    }
}
