/*
 * Declares showing a toast message, with an overload that chooses long display.
 */
namespace torsaTro.Interfaces
{
    public interface IToastMessage
    {
        void Show(string message);
        void Show(string message, bool showlong);
    }
}
