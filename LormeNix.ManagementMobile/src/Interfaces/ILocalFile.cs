/*
 * Platform file service: saves, loads and deletes text by file name, and supplies the database
 * path.
 */
namespace LormeNix.ManagementMobile.Interfaces
{
    public interface ILocalFile
    {
        void Save(string filename, string text);

        string Load(string filename);

        void Delete(string filename);

        string GetDatabaseFilePath(string filename);
    }
}
