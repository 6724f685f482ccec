/*
 * Builds a master-detail shell: picking a menu entry creates a page of that entry's type and shows
 * it in a fresh navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageNavigation : MasterDetailPage
    {
        public PageNavigation()
        {
            InitializeComponent();

           MasterPage.ListView.ItemSelected += ListView_ItemSelected;

            torsaTro.Gen_Classes.clsGen.CurrentPage = "PageNavigation";
        }

        void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as PageNavigationMasterMenuItem;
            if (item == null)
                return;

            var page = (Page)Activator.CreateInstance(item.TargetType);
            page.Title = item.Title;

            Detail = new NavigationPage(page);
            IsPresented = false;

            // Resetting the selection raises ItemSelected again with null, which the early return
            // skips; without it the same entry could not be picked twice in a row.
            MasterPage.ListView.SelectedItem = null;
        }
    }
}
