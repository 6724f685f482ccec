/*
 * Declares name-based registration, lookup and removal of scoped objects, with lookup returning an
 * untyped object.
 */
namespace torsaTro.Interfaces
{
    public interface IFindandRegister
    {
        object FindByName(string name);
        void registerControl(string name, object scopedElement);
        void UnregisterName(string name);
    }
}
