using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Pelneto.Core.Validators;


namespace Pelneto.FileSystem
{
    /// <summary>
    /// One folder's files and subfolders, filtered by file name through optional include and
    /// exclude validators (null means no filter). The listing is read once and kept until a caller
    /// asks for a refresh.
    /// </summary>
    public class FileSystemFolder
    {
        private readonly IValidator _include;
        private readonly IValidator _exclude;
        private ReadOnlyCollection<FileInfo> _files;
        private ReadOnlyCollection<string> _subDirs;

        public FileSystemFolder(string path, IValidator include = null, IValidator exclude = null, int maxRetries = -1, int retryTimeout = -1)
        {
            FullName = Path.GetFullPath(path);
            _include = include;
            _exclude = exclude;
        }

        public string FullName { get; }

        /// <summary>
        /// The summed length of the folder's listed files.
        /// </summary>
        public long Size => Files().Sum(f => f.Length);

        public ReadOnlyCollection<FileInfo> Files(bool refresh = false)
        {
            if (_files == null || refresh) {
                _files = new DirectoryInfo(FullName).GetFiles().Where(f => Accepts(f.Name)).ToList().AsReadOnly();
            }
            return _files;
        }

        public ReadOnlyCollection<string> SubDirs(bool refresh = false)
        {
            if (_subDirs == null || refresh) {
                _subDirs = Directory.GetDirectories(FullName).ToList().AsReadOnly();
            }
            return _subDirs;
        }

        private bool Accepts(string name)
        {
            return (_include == null || _include.IsValid(name)) && (_exclude == null || !_exclude.IsValid(name));
        }
    }


    public interface IFileInfo
    {
        string FullName { get; }
        string Name { get; }
        long Length { get; }
        DateTime CreationTimeUtc { get; }
        DateTime LastWriteTimeUtc { get; }
    }


    /// <summary>
    /// A file's name, size and times, read when it is created.
    /// </summary>
    public class FileInfoEx : IFileInfo
    {
        public FileInfoEx(string fileName)
        {
            var fi = new FileInfo(fileName);
            FullName = fi.FullName;
            Name = fi.Name;
            Length = fi.Length;
            CreationTimeUtc = fi.CreationTimeUtc;
            LastWriteTimeUtc = fi.LastWriteTimeUtc;
        }

        public string FullName { get; }
        public string Name { get; }
        public long Length { get; }
        public DateTime CreationTimeUtc { get; }
        public DateTime LastWriteTimeUtc { get; }
    }
}
