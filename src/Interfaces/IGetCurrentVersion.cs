/*
 * Declares retrieval of the app's store version as a string.
 */
namespace torsaTro.Interfaces
{
    public interface IGetCurrentVersion
    {
        string GetAndroidStoreAppVersion();
    }
}
