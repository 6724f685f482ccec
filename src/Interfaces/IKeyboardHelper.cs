/*
 * Declares one operation that hides the on-screen keyboard.
 */
namespace torsaTro.Interfaces
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
