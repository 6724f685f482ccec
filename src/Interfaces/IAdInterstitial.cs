/*
 * Declares a single operation that displays an interstitial ad.
 */
namespace torsaTro.Interfaces
{
    public interface IAdInterstitial
    {

        void ShowAd();


    }
}
