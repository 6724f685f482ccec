// Stand-in for Plugin.Media: the app only declares a picked file.
namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        public string Path { get; set; }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
    }
}
