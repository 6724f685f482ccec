/*
 * Declares a loading overlay that can be given a page, shown with default "Loading..." text,
 * retitled and hidden.
 */
using Xamarin.Forms;

namespace torsaTro.Interfaces
{
    public interface IActivityIndicator
    {

        void InitLoadingPage(ContentPage loadingIndicatorPage = null);
        void ShowLoadingPage(string Text = "Loading...");
        void HideLoadingPage();
        void UpdateText(string text);
    }
}
