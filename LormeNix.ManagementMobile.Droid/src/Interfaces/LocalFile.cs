/*
 * Saves, loads and deletes text files in the app's personal folder on Android. It is registered
 * with the Xamarin.Forms dependency service, so shared code reaches it through ILocalFile. All
 * file operations and GetDatabaseFilePath build their paths through GetLocalFilePath, so they
 * resolve the same names to the same folder.
 */
using System;
using LormeNix.ManagementMobile.Interfaces;
using System.IO;
[assembly: Xamarin.Forms.Dependency(typeof(LormeNix.ManagementMobile.Droid.Interfaces.LocalFile))]

namespace LormeNix.ManagementMobile.Droid.Interfaces
{
    public class LocalFile: ILocalFile
    {
        void ILocalFile.Save(string filename, string text)
        {
            // Any existing file with this name is overwritten.
            File.WriteAllText(GetLocalFilePath(filename), text);
        }

        string ILocalFile.Load(string filename)
        {
            var filePath = GetLocalFilePath(filename);

            // A missing file loads as an empty string rather than throwing.
            return File.Exists(filePath)
                ? File.ReadAllText(filePath)
                : "";
        }

        void ILocalFile.Delete(string filename)
        {
            var filePath = GetLocalFilePath(filename);

            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        private string DocsPath => Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        private string GetLocalFilePath (string filename)
        {
            return Path.Combine(DocsPath, filename);
        }

        public string GetDatabaseFilePath(string filename)
        {
            return GetLocalFilePath(filename);
        }
    }
}
