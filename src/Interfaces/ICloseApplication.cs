/*
 * Declares one parameterless operation for closing the running application.
 */
namespace torsaTro.Interfaces
{
    public interface ICloseApplication
    {
        void closeApplication();
    }
}
