/*
 * A Xamarin.Forms view that stores a chosen banner size from Sizes and paints itself in the accent
 * color on construction.
 */
using Xamarin.Forms;

namespace torsaTro.ContentViews
{
    public class AdBanner : View
    {

        public enum Sizes
        {
            Standardbanner,
            LargeBanner,
            MediumRectangle,
            FullBanner,
            Leaderboard,
            SmartBannerPortrait
        }

        public Sizes Size { get; set; }
        public AdBanner()
        {
            this.BackgroundColor = Color.Accent;
        }
    }
}
