/*
 * A popup that walks through three picker views, hour then minutes then seconds, with one visible
 * at a time. Each tap stores the button's text in a public field. Picking seconds or cancelling
 * completes PopupClosedTask once and pops the popup, after which the fields hold the result.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.DateTimePicker
{
    /// <summary>
    /// Popup picking a time: hour, then minutes, then seconds. It opens on column startColumn (0
    /// hour, 1 minutes, 2 seconds) and keeps the values it was given until a new one is picked.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimePkr : PopupPage
    {
        /// <summary>
        /// The task is never faulted or cancelled here; a seconds pick and a cancel both complete
        /// it with true, so the result does not tell the two apart.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
        public Task PopupClosedTask => taskCompletionSource.Task;
        public string hour;
        public string minutes;
        public string seconds;

        public TimePkr(string hour, string minutes, string seconds, int startColumn)
        {
            InitializeComponent();
            this.hour = hour;
            this.minutes = minutes;
            this.seconds = seconds;
            // A startColumn outside 0 to 2 leaves all three views hidden.
            hourview.IsVisible = startColumn == 0;
            minutesview.IsVisible = startColumn == 1;
            secondsview.IsVisible = startColumn == 2;
        }

        void showView(View view)
        {
            hourview.IsVisible = view == hourview;
            minutesview.IsVisible = view == minutesview;
            secondsview.IsVisible = view == secondsview;
        }

        private async void hourview_btnHourChange(object sender, EventArgs e)
        {
            // The field is set before the delay, so the pick is kept even if the popup closes
            // during that half second.
            hour = ((Button)sender).Text;
            // The chosen hour stays visible a moment before the minutes picker opens.
            await Task.Delay(500);
            showView(minutesview);
        }

        private void hourview_btnNextChange(object sender, EventArgs e)
        {
            showView(minutesview);
        }

        private async void minutesview_btnMinutes(object sender, EventArgs e)
        {
            minutes = ((Button)sender).Text;
            await Task.Delay(500);
            showView(secondsview);
        }

        private void minutesview_btnNextChange(object sender, EventArgs e)
        {
            showView(secondsview);
        }

        private void minutesview_btnPreviousChange(object sender, EventArgs e)
        {
            showView(hourview);
        }

        private void secondsview_btnSeconds(object sender, EventArgs e)
        {
            seconds = ((Button)sender).Text;
            // There is no delay here: seconds is the last step, so the popup closes at once with
            // the value already stored.
            view_btnClose(sender, e);
        }

        private void secondsview_btnPreviousChange(object sender, EventArgs e)
        {
            showView(minutesview);
        }

        private void view_btnClose(object sender, EventArgs e)
        {
            // TrySetResult returns false on a repeat close, such as a cancel after a seconds pick,
            // so PopAsync runs only once.
            if (taskCompletionSource.TrySetResult(true))
                PopupNavigation.Instance.PopAsync();
        }
    }
}
