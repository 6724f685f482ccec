using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.DateTimePicker
{
    /// <summary>
    /// Popup picking a date: day, then month, then year. It opens on column startColumn (0 day,
    /// 1 month, 2 year) and keeps the values it was given until a new one is picked.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatePkr : PopupPage
    {
        TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();
        public Task PopupClosedTask => taskCompletionSource.Task;
        public string date;
        public string month;
        public string year;

        public DatePkr(string date, string month, string year, int startColumn)
        {
            InitializeComponent();
            this.date = date;
            this.month = month;
            this.year = year;
            dateview.IsVisible = startColumn == 0;
            Monthview.IsVisible = startColumn == 1;
            yearview.IsVisible = startColumn == 2;
        }

        void showView(View view)
        {
            dateview.IsVisible = view == dateview;
            Monthview.IsVisible = view == Monthview;
            yearview.IsVisible = view == yearview;
        }

        private async void dateview_btnDateChange(object sender, EventArgs e)
        {
            date = ((Button)sender).Text;
            // The chosen day stays visible a moment before the month picker opens.
            await Task.Delay(500);
            showView(Monthview);
        }

        private void dateview_btnNextChange(object sender, EventArgs e)
        {
            showView(Monthview);
        }

        private async void Monthview_btnMonthChange(object sender, EventArgs e)
        {
            // ClassId holds the month number, 1 for JAN to 12 for DEC.
            month = ((Button)sender).ClassId;
            await Task.Delay(500);
            showView(yearview);
        }

        private void Monthview_btnNextChange(object sender, EventArgs e)
        {
            showView(yearview);
        }

        private void Monthview_btnPreviousChange(object sender, EventArgs e)
        {
            showView(dateview);
        }

        private void yearview_btnYearChange(object sender, EventArgs e)
        {
            year = ((Button)sender).Text;
            view_btnClose(sender, e);
        }

        private void yearview_btnPreviousChange(object sender, EventArgs e)
        {
            showView(Monthview);
        }

        private void view_btnClose(object sender, EventArgs e)
        {
            if (taskCompletionSource.TrySetResult(true))
                PopupNavigation.Instance.PopAsync();
        }
    }
}
