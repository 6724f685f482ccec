/*
 * A popup page of date buttons that keeps only the most recently clicked button highlighted and
 * passes date and next clicks on to subscribers as events. Cancel pops the top popup from the
 * shared popup navigation stack.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class datepicker : PopupPage
    {
        /// <summary>
        /// Both track the highlighted button across clicks, and btnPrevious stays null until the
        /// first click.
        /// </summary>
        Button btnCurrent, btnPrevious;
        public Task<string> PopupClosedTask
           => taskCompletionSource.Task;


        public string date = "";
        TaskCompletionSource<string> taskCompletionSource;
        public datepicker()
        {
            InitializeComponent();
            // Created in the constructor so that PopupClosedTask has a task to return as soon as
            // the page exists.
            taskCompletionSource = new TaskCompletionSource<string>();
        }

        public event EventHandler btnDateChange;
        public event EventHandler btnNextChange;
        public event EventHandler btnClose;

        void btnNext_Click(object sender, System.EventArgs e)
        {
            btnNextChange?.Invoke(sender, e);
        }

        void btnCancel(object sender, System.EventArgs e)
        {
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }

        void Button_Clicked(object sender, System.EventArgs e)
        {

            btnCurrent = (Button)sender;
            btnCurrent.BackgroundColor = Color.LightGreen;

            // On the first click btnPrevious becomes the same button, so the inequality check
            // below is skipped. A later click on another button turns the old one transparent and
            // makes the new one previous.
            if (btnPrevious == null)
            {
                btnPrevious = (Button)sender;
                btnPrevious.BackgroundColor = Color.LightGreen;
            }

            if (btnPrevious != btnCurrent)
            {
                btnPrevious.BackgroundColor = Color.Transparent;
                btnPrevious = (Button)sender;
            }


            // Raised after the highlight changes, with the clicked button as sender.
            btnDateChange?.Invoke(sender, e);

        }
    }
}
