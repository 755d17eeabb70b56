/*
 * Scans an existing directory into a flat list of FileSystemFolder objects, one per folder, which
 * Size and GetFolders keep cached in _fstFolders. GetFolders builds that list on demand and raises
 * AddedFolder for each folder as it is added. GetTree rebuilds the same list while also collecting
 * files, but raises no events. Both descend into subfolders only when RecurseDirectories is set;
 * otherwise the list holds just the top folder. Include and Exclude are passed unchanged to every
 * FileSystemFolder, so the filtering happens there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using Pelneto.Core;
using Pelneto.Core.Validators;

namespace Pelneto.FileSystem
{
    public class FileSystemTree
    {
        private const bool DefaultRecurseSubdirs = true;

        private readonly object _eventlock = string.Empty;
        /// <summary>
        /// Starts as a no-op delegate so GetFolders and RecursiveGetContent can invoke it with no
        /// null check; the add and remove accessors take the lock, but the invocations read the
        /// field without it.
        /// </summary>
        private event EventHandler<GenericEventArgs> FstAddedFolder =
            // samo zato jer temp klijenti mogu pretplaćivati prije Invoke
            delegate { return; };

        /// <summary>
        /// Cached sum of folder sizes, where zero means not yet summed; GetTree and
        /// GetFolders(true) set it back to zero.
        /// </summary>
        private long _fstSize;
        private readonly List<FileSystemFolder> _fstFolders;

        public int MaxRetries { get; protected set; }
        public int RetryTimeout { get; protected set; }

        public string Name { get; protected set; }
        public string FullName { get; protected set; }
        public MatchAnyValidator Include { get; protected set; }
        public MatchAnyValidator Exclude { get; protected set; }
        public bool RecurseDirectories { get; protected set; }

        public event EventHandler<GenericEventArgs> AddedFolder
        {
            add { lock (_eventlock) FstAddedFolder += value; }
            remove { lock (_eventlock) FstAddedFolder -= value; }
        } // AddedFolder

        /// <summary>
        /// Shorthand with no include filter, recursion on, 5 retries and 200 as the retry timeout.
        /// </summary>
        public FileSystemTree(string sourceDir, MatchAnyValidator excludeValidator) :
            this(sourceDir, null, excludeValidator, DefaultRecurseSubdirs, 5, 200)
        { }

        public FileSystemTree
            (string sourceDir, MatchAnyValidator includeValidator, MatchAnyValidator excludeValidator,
             bool recurseDirectories = DefaultRecurseSubdirs, int maxRetries = 5, int retryTimeout = 200)
        {
            if (string.IsNullOrWhiteSpace(sourceDir))
                throw new PelnetoCoreException("Parametar SourceDir missing");

            string sourcePath;
            try
            {
                // Resolves a relative sourceDir against the current directory; a malformed path is
                // rethrown as PelnetoCoreException with the original exception as its inner
                // exception.
                sourcePath = Path.GetFullPath(sourceDir);
            }
            catch (Exception e)
            {
                throw new PelnetoCoreException
                    (string.Format(CultureInfo.InvariantCulture, "Invalid SourceDir {0}", sourceDir), e);
            }

            FullName = sourcePath;
            // A path that names a file or nothing fails here, so every instance starts out
            // pointing at a folder that existed at construction.
            if (!Directory.Exists(sourcePath))
                throw new PelnetoCoreException
                    (string.Format(CultureInfo.InvariantCulture, "Ne postoji SourcePath {0}", sourcePath));

            // For a FullName of C:\data\logs, Name becomes logs.
            Name                = Path.GetFileName(FullName);
            Size                = 0;
            _fstFolders         = new List<FileSystemFolder>();
            Include             = includeValidator;
            Exclude             = excludeValidator;
            RecurseDirectories  = recurseDirectories;
            MaxRetries          = maxRetries;
            RetryTimeout        = retryTimeout;
        } // FileSystemTree

        public long Size
        {
            // The total is summed only while _fstSize is 0, so an empty tree is summed again on
            // every read; a refresh of the folders resets the cached total.
            get { GetFolders(false); if (_fstSize == 0) foreach (var fstFolder in _fstFolders) _fstSize += fstFolder.Size; return _fstSize; }
            protected set { _fstSize = value; }
        } // Size

        /// <summary>
        /// Lists files (and, when recursing, subfolders) as FileInfo, depth-first. Each call
        /// rebuilds the list of folders that GetFolders and Size reuse.
        /// </summary>
        public List<FileInfo> GetTree(bool refresh)
        {
            // Clearing first keeps folders from an earlier scan out of this one, and dropping the
            // size cache makes Size sum the new list.
            _fstFolders.Clear();
            _fstSize = 0;
            if (RecurseDirectories)
                return GetSubtree(FullName, refresh);

            // Without recursion, only the top folder's files are returned, with no folder entries.
            var topLevel = new FileSystemFolder(FullName, Include, Exclude, -1, -1);
            _fstFolders.Add(topLevel);
            ReadOnlyCollection<FileInfo> files = topLevel.Files(refresh);
            var result = new List<FileInfo>(files.Count);
            result.AddRange(files);
            return result;
        } // GetTree

        private List<FileInfo> GetSubtree(string sourceDir, bool refresh)
        {
            var topLevel = new FileSystemFolder(sourceDir, Include, Exclude, -1, -1);
            _fstFolders.Add(topLevel);
            ReadOnlyCollection<string> subDirs = topLevel.SubDirs(refresh);
            ReadOnlyCollection<FileInfo> files = topLevel.Files(refresh);
            // The capacity is only an estimate covering the files, one entry per subfolder and one
            // spare; the list grows as subtrees are appended.
            var result = new List<FileInfo>(files.Count + subDirs.Count + 1);
            result.AddRange(files);
            // The result is in pre-order: this folder's files first, then for each subfolder its
            // own FileInfo entry followed by everything beneath it. For a\x.txt and a\b\y.txt the
            // result is x.txt, b, y.txt.
            foreach (string subDir in subDirs)
            {
                List<FileInfo> subtree = GetSubtree(subDir, refresh);
                result.Add(new FileInfo(subDir));
                result.AddRange(subtree);
            }

            return result;
        } // GetSubtree

        public List<FileSystemFolder> GetFolders(bool refresh)
        {
            // Without refresh the list built earlier is returned. With refresh the list is
            // cleared and built again.
            if (refresh || _fstFolders.Count == 0)
            {
                _fstFolders.Clear();
                _fstSize = 0;
                // Unlike GetTree, this path raises AddedFolder once per folder, in the order the
                // folders are added.
                if (RecurseDirectories)
                    RecursiveGetContent(FullName);
                else
                {
                    var fsFolder = new FileSystemFolder(FullName, Include, Exclude, -1, -1);
                    _fstFolders.Add(fsFolder);
                    FstAddedFolder(this, new GenericEventArgs(fsFolder.FullName));
                }
            }
            return _fstFolders;
        } // GetFolders

        private void RecursiveGetContent(string sourceDir)
        {
            var fsFolder = new FileSystemFolder(sourceDir, Include, Exclude, -1, -1);
            _fstFolders.Add(fsFolder);
            FstAddedFolder(this, new GenericEventArgs(fsFolder.FullName));

            // Subfolders are always read with refresh false, even when GetFolders was called with
            // refresh true.
            foreach (string subFolderName in fsFolder.SubDirs(false))
                RecursiveGetContent(subFolderName);
        } // RecursiveGetContent
    } // FileSystemTree
} // Pelneto.FileSystem
