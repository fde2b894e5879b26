// Stand-in for the Plugin.Media library (no registry here serves it): only the members the app calls.
// The camera hands back the picture named by CHECKIN_PHOTO, or a blank 1x1 white PNG, stored under
// <data folder>/photos (data folder: CHECKIN_DATA, read at each call).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new FileCamera();
    }

    internal class FileCamera : IMedia
    {
        private static readonly object Sync = new object();

        private static readonly byte[] BlankPng =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x02, 0x00, 0x00, 0x00, 0x90, 0x77, 0x53,
            0xDE, 0x00, 0x00, 0x00, 0x0C, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0xF8, 0xFF, 0xFF, 0x3F,
            0x00, 0x05, 0xFE, 0x02, 0xFE, 0x0D, 0xEF, 0x46, 0xB8, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E,
            0x44, 0xAE, 0x42, 0x60, 0x82
        };

        /// <summary>
        /// The options are ignored here: the picture is copied as it is, with no resizing or
        /// compression, where Plugin.Media applies PhotoSize and CompressionQuality. No camera
        /// opens either, so the null result the library gives when the user cancels never comes.
        /// </summary>
        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var source = Environment.GetEnvironmentVariable("CHECKIN_PHOTO");
            if (!string.IsNullOrEmpty(source) && !File.Exists(source))
            {
                throw new FileNotFoundException("CHECKIN_PHOTO names a file that does not exist.", source);
            }
            var extension = string.IsNullOrEmpty(source) ? ".png" : Path.GetExtension(source);
            if (string.IsNullOrEmpty(extension))
            {
                extension = ".png";
            }

            var folder = Path.Combine(DataFolder(), "photos");
            Directory.CreateDirectory(folder);
            string path;
            lock (Sync)
            {
                var ticks = DateTime.UtcNow.Ticks;
                path = Path.Combine(folder, "photo-" + ticks + extension);
                while (File.Exists(path))
                {
                    ticks++;
                    path = Path.Combine(folder, "photo-" + ticks + extension);
                }
                if (string.IsNullOrEmpty(source))
                {
                    File.WriteAllBytes(path, BlankPng);
                }
                else
                {
                    File.Copy(source, path);
                }
            }
            return Task.FromResult(new MediaFile(path));
        }

        private static string DataFolder()
        {
            var folder = Environment.GetEnvironmentVariable("CHECKIN_DATA");
            if (string.IsNullOrEmpty(folder))
            {
                var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                folder = Path.Combine(home, ".checkin-data");
            }
            return folder;
        }
    }
}
