/*
 * Declares sharing an image supplied as a Xamarin.Forms ImageSource.
 */
using Xamarin.Forms;

namespace torsaTro.Interfaces
{
    public interface IShareImage
    {
        void share(ImageSource imgsource);
    }
}
