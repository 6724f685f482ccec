using Xamarin.Forms;

namespace torsaTro.Pages
{
    /// <summary>
    /// First page of the app after start-up or login: a carousel that holds the home menu.
    /// </summary>
    public class HomeCarouselPage : CarouselPage
    {
        public HomeCarouselPage()
        {
            HomePage home = new HomePage();
            Title = home.Title;
            Children.Add(home);
        }
    }
}
