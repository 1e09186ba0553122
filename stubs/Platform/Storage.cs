// Stands in for the phone's app storage (Windows.Storage): LocalFolder is a real folder "LocalState" under
// the program's base directory, and every call completes asynchronously, as the phone's do.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Windows.Storage
{
    /// <summary>
    /// Only ReplaceExisting exists here; the real enum also has GenerateUniqueName, FailIfExists
    /// and OpenIfExists.
    /// </summary>
    public enum CreationCollisionOption
    {
        ReplaceExisting
    }

    public class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        public StorageFolder LocalFolder { get; } = new StorageFolder(System.IO.Path.Combine(AppContext.BaseDirectory, "LocalState"));
    }

    public class StorageFolder
    {
        public StorageFolder(string path) { Path = path; }

        public string Path { get; }

        /// <summary>
        /// The options argument is never read: an existing file is always emptied, which is what
        /// ReplaceExisting does on the phone.
        /// </summary>
        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options) => Task.Run(() =>
        {
            Directory.CreateDirectory(Path);
            var file = new StorageFile(System.IO.Path.Combine(Path, desiredName));
            File.WriteAllBytes(file.Path, new byte[0]);
            return file;
        });

        public Task<StorageFile> GetFileAsync(string name) => Task.Run(() =>
        {
            var file = new StorageFile(System.IO.Path.Combine(Path, name));
            if (!File.Exists(file.Path))
                throw new FileNotFoundException("The file is not in the folder.", file.Path);
            return file;
        });
    }

    public class StorageFile
    {
        public StorageFile(string path) { Path = path; }

        public string Path { get; }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStorageExtensions
    {
        public static Task<Stream> OpenStreamForReadAsync(this global::Windows.Storage.StorageFile windowsRuntimeFile) =>
            Task.Run(() => (Stream)File.OpenRead(windowsRuntimeFile.Path));

        public static Task<Stream> OpenStreamForWriteAsync(this global::Windows.Storage.StorageFile windowsRuntimeFile) =>
            Task.Run(() => (Stream)File.Open(windowsRuntimeFile.Path, FileMode.OpenOrCreate, FileAccess.ReadWrite));
    }
}
