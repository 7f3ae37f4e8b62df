// Stand-in for Xamarin.Plugin.FilePicker (not served here): CrossFilePicker.Current.PickFile()
// "picks" the newest file in <Personal>/sdcard/Download.
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;
using Plugins.StandIns;

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        private static readonly FilePickerImplementation current = new FilePickerImplementation();

        public static FilePickerImplementation Current
        {
            get { return current; }
        }
    }

    public class FilePickerImplementation
    {
        /// <summary>
        /// The most recently written file directly in sdcard/Download (ties: the last by name);
        /// null, as a cancelled pick, when the folder is missing or empty.
        /// </summary>
        public Task<FileData> PickFile()
        {
            var folder = DeviceStorage.Downloads;
            if (!Directory.Exists(folder))
                return Task.FromResult<FileData>(null);

            var newest = new DirectoryInfo(folder).GetFiles()
                .OrderByDescending(f => f.LastWriteTimeUtc)
                .ThenByDescending(f => f.Name, System.StringComparer.Ordinal)
                .FirstOrDefault();
            return Task.FromResult(newest == null ? null : new FileData(newest.FullName));
        }
    }
}
