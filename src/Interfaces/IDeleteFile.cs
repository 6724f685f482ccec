/*
 * Declares deletion of a file identified by its source string.
 */
namespace torsaTro.Interfaces
{
    public interface IDeleteFile
    {
        void DeleteFile(string source);
    }
}
