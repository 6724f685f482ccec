/*
 * Declares one method that reads an asset at a path and returns a string.
 */
namespace torsaTro.Interfaces
{
    public interface IAppFiles
    {
        string readassets(string path);
    }
 
}
