// Stand-in for Xam.Plugin.Media (not served here): the media file and option types the app uses.
using System.IO;

namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>A new read stream over the file on each call; the caller disposes it.</summary>
        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }
    }

    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public bool AllowCropping { get; set; }
        public bool SaveToAlbum { get; set; }
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class PickMediaOptions
    {
    }

    public class MultiPickerOptions
    {
    }
}
