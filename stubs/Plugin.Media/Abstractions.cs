// Stand-in for the Plugin.Media library (no registry here serves it): only the members the app calls.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }

    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight
    }

    public class StoreCameraMediaOptions
    {
        public int CompressionQuality { get; set; } = 100;

        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
    }

    public class MediaFile : IDisposable
    {
        private bool disposed;

        internal MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        // Opens the photo file for reading; the caller closes the stream.
        public Stream GetStream()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(nameof(MediaFile));
            }
            return new FileStream(Path, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public void Dispose()
        {
            disposed = true;
        }
    }
}
