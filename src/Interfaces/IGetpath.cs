/*
 * Declares building a file path from a folder and a name, and creating a folder, which returns a
 * bool.
 */
namespace torsaTro.Interfaces
{
    public interface IGetpath
    {
        string GetFilePath(string folder,string Filename);
        bool CreateFolder(string Foldername);
    }
}
