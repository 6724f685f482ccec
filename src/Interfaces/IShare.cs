/*
 * Declares sharing either plain text or a URI given as a string.
 */
using Xamarin.Forms;

namespace torsaTro.Interfaces
{
    public interface IShare
    {
        void Share(string text);
        void ShareUri(string uri);
    }
}
