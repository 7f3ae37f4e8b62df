/*
 * Platform service that shows a file, given its name and content bytes.
 */
namespace LormeNix.ManagementMobile.Interfaces
{
    public interface IFileViewer
    {
        void ShowFile(string fileName, byte[] fileContent);
    }
}
