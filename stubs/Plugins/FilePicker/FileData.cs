// Stand-in for Xamarin.Plugin.FilePicker (not served here): the picked file.
using System.IO;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public FileData(string filePath)
        {
            FilePath = filePath;
            FileName = Path.GetFileName(filePath);
        }

        public string FilePath { get; }

        public string FileName { get; }

        /// <summary>A new read stream over the file on each call; the caller disposes it.</summary>
        public Stream GetStream()
        {
            return File.OpenRead(FilePath);
        }
    }
}
