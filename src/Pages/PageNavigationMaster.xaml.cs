/*
 * Builds the side menu of the master-detail navigation: a fixed list of four entries, each pairing
 * a caption with the page type it opens, and hands that list out through a public field so the
 * hosting page can react to a selection.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageNavigationMaster : ContentPage
    {
        /// <summary>
        /// PageNavigation listens to ItemSelected on this list and opens the chosen TargetType.
        /// </summary>
        public ListView ListView;

        public PageNavigationMaster()
        {
            InitializeComponent();
            // Ids run 0 to 3 in list order, and the titles are set as plain text rather than
            // through clsLanguage, so they show the same in every language.
            MenuItemsListView.ItemsSource = new List<PageNavigationMasterMenuItem>
            {
                new PageNavigationMasterMenuItem { id = 0, Title = "Birth Data", TargetType = typeof(bdnew) },
                new PageNavigationMasterMenuItem { id = 1, Title = "Birth Data List", TargetType = typeof(bdList) },
                new PageNavigationMasterMenuItem { id = 2, Title = "Birth Details", TargetType = typeof(birth) },
                new PageNavigationMasterMenuItem { id = 3, Title = "Rashi", TargetType = typeof(catg) },
            };
            // Assigned after ItemsSource is filled, so whoever reads ListView gets the populated
            // list that the XAML named MenuItemsListView.
            ListView = MenuItemsListView;
        }
    }
}
