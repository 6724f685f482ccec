/*
 * Shows a viewDrishayGrah built from clsAstroCalc.lagnachart in gridPos, filling it once on first
 * appearance and again whenever the quick-show ChangeData event fires. A small clsDailyPanchang
 * holder for rashi, date and month number sits alongside.
 */
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgDrashayGrah : ContentPage
    {
        public bool appear = false;
        public pgDrashayGrah()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            if (appear) return;
            setData();
            appear = true;
        }
        public void setData()
        {
            // Clearing first keeps gridPos to a single child, so each refresh replaces the view
            // rather than stacking another.
            gridPos.Children.Clear();
            gridPos.Children.Add(new viewDrishayGrah(clsAstroCalc.lagnachart));
        }
        private void Quickshow_ChangeData(object sender, EventArgs e)
        {
            setData();
        }
    }
    public class clsDailyPanchang
    {
        public int rashi { set; get; }
        public DateTime dt { set; get; }
        public int monthno { get; set; }
        public clsDailyPanchang()
        {
        }
    }
}
