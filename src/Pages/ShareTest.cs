using torsaTro.Interfaces;
using Xamarin.Forms;

namespace torsaTro.Pages
{
    /// <summary>
    /// Hands plain text to the platform's share sheet.
    /// </summary>
    public class ShareTest
    {
        public void ShareText(string text)
        {
            DependencyService.Get<IShare>().Share(text);
        }
    }
}
