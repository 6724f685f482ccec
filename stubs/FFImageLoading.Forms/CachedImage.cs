// Stand-in for the FFImageLoading.Forms package (not served here): a CachedImage is a plain Forms Image.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
    }
}
