/*
 * Switches network access off between start and launch, then checks that the app still reaches the
 * home page and shows its Horoscope and Match Making tiles.
 */
using System.Linq;
using torsaTro.Headless;
using torsaTro.Pages;
using Xamarin.Essentials;
using Xunit;

namespace torsaTro.Tests
{
    public class StartTests
    {
        [Fact]
        public void WithoutNetworkTheHomePageOpensWithItsTiles()
        {
            Phone.Start();
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            Phone.Launch();

            Assert.True(Phone.WaitUntil(() => Phone.Current is HomePage));
            var texts = Phone.Texts(Phone.Current);
            Assert.Contains("Horoscope", texts);
            Assert.Contains("Match Making", texts);
        }
    }
}
