namespace torsaTro.Pages
{
    /// <summary>
    /// An entry of the PageNavigation menu: Title and the TargetType of the page it opens.
    /// </summary>
    class PageNavigationMasterMenuItem : Models.MasterPageItem
    {
    }
}
