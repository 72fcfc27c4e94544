namespace PELNEVAN.Infra.VS.AddinUtils
{
    using System;
    using System.IO;

    /// <summary>
    /// A lifecycle management type for easy in-memory use of temporarily file-bound external tools.
    /// By reading FilePath to obtain a file path for its consumer, the instance ensures
    /// the corresponding file is deleted when the instance is destroyed (see Dispose).
    /// </summary>
    public sealed class TemporaryFile : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemporaryFile"/> class that
        /// manages a file on user's TEMP directory.
        /// </summary>
        public TemporaryFile() : this(Path.GetTempPath()) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="TemporaryFile"/> class that
        /// manages a file on the specified directory
        /// </summary>
        /// <param name="directory">specified directory</param>
        public TemporaryFile(string directory)
        {
            // The file is created as soon as the instance exists, so FilePath names an existing
            // empty file from construction until it is deleted.
            Create(Path.Combine(directory, Path.GetRandomFileName()));
        }

        /// <summary>
        /// Destructor, managing a backup deletion in case Dispose is not called.
        /// </summary>
        ~TemporaryFile()
        {
            // This runs only when Dispose was never called.
            Delete();
        }

        #region members

        private string _file;

        /// <summary>
        /// Disposes the internal file path, deleting the corresponding file.
        /// </summary>
        public void Dispose()
        {
            Delete();
            // After an explicit delete the finalizer has nothing left to do, so it is skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Creates the file at the specified path.
        /// </summary>
        private void Create(string path)
        {
            // The stream is closed at once, so no handle stays open and an external tool can open,
            // write or replace the empty file. The path is stored only once the file exists, so a
            // failed create leaves the finalizer nothing to delete.
            using (File.Create(path)) {}
            FilePath = path;
        }

        /// <summary>
        /// Deletes the stored file path and the corresponding file.
        /// </summary>
        private void Delete()
        {
            // A null FilePath marks the file as already deleted, so calling Dispose twice, or
            // Dispose and then the finalizer, deletes only once. It is cleared before the delete,
            // so a delete that throws in Dispose is not tried again by the finalizer.
            if (FilePath == null)
                return;
            string path = FilePath;
            FilePath = null;
            File.Delete(path);
        }

        #endregion

        public string FilePath
        {
            get { return _file; }
            private set { _file = value; }
        }
    }
}
