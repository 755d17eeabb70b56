/*
 * Gives static entry points to file and folder operations. Most of them forward to the
 * IFileSystemTransactionF held in Fs; a few path and file helpers instead catch exceptions and
 * report them through Result. Because Fs is a settable static, assigning it redirects every
 * forwarding call in the process from then on.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Pelneto.FailureHandling;
using Pelneto.Log;

namespace Pelneto.FileSystem
{
    public static class FileSystemWrapper
    {
        /// <summary>
        /// The default instance is built with 20 and 500, the same numbers WaitReady uses as its
        /// own retry defaults.
        /// </summary>
        public static IFileSystemTransactionF Fs { get; set; } = new FileSystemTransactionF(20, 500);

        // wrappers
        public static Result DirectoryCreate(string dirName)
        {
            return Fs.DirectoryCreate(dirName);
        } // DirectoryCreate

        public static Result DirectoryDelete(string fullPath, bool failIfNotExists = false)
        {
            return Fs.DirectoryDelete(fullPath, failIfNotExists);
        } // DirectoryDelete

        public static Result DirectoryMove(string source, string destination)
        {
            return Fs.DirectoryMove(source, destination);
        } // DirectoryMove

        public static Result DirectoryCopy(string source, string destination)
        {
            return Fs.DirectoryCopy(source, destination);
        } // DirectoryCopy

        public static Result FileCopy(string sourceFile, string destinationFile)
        {
            return Fs.FileCopy(sourceFile, destinationFile);
        } // FileCopy

        public static Result FileCopy(string sourceFile, string destinationFile, string oldVersionFile)
        {
            return Fs.FileCopy(sourceFile, destinationFile, oldVersionFile);
        } // FileCopy

        public static Result FileMove(string sourceFile, string destinationFile)
        {
            return Fs.FileMove(sourceFile, destinationFile);
        } // FileMove

        public static Result FileDelete(string fullPath, bool throwIfNotFound = false)
        {
            return Fs.FileDelete(fullPath, throwIfNotFound);
        } // FileDelete

        public static Result FilesDelete(FileSystemFolder fsf)
        {
            return Fs.FilesDelete(fsf);
        } // FilesDelete

        /// <summary>
        /// The defaults of 20 tries with 500 between them apply here regardless of how Fs was
        /// built; logger may stay null and is passed on unchanged.
        /// </summary>
        public static Result WaitReady(string fileName, int maxRetries = 20, int retryTimeout = 500, ILogger logger = null)
        {
            return Fs.WaitReady(fileName, maxRetries, retryTimeout, logger);
        } // WaitReady

        public static Result<string> GetParentPath(string path)
        {
            // ovo vraća file-path  (cijeli fle-path za parent folder path)
            if (string.IsNullOrWhiteSpace(path))
            {
                return Result.Fail<string>("GetParentPath parametar je prazan" );
            } // if

            try
            {
                return Result.Ok(Path.GetFullPath(Path.Combine(path, "..")));
            }
            catch (Exception x)
            {
                // Invalid characters or an overlong path end up here, and the exception message
                // becomes the text of a failed Result.
                return Result.Fail<string>($"GetParentPath {x.Message}");
            }
        } // GetParentPath
        public static Result<string> GetGrandParentPath(string path)
        {
            // ovo vraća file-path  (cijeli fle-path za grandparent folder path)
            if (string.IsNullOrWhiteSpace(path))
            {
                return Result.Fail<string>("GetGrandParentPath parametar je prazan" );
            } // if

            try
            {
                // Climbs two levels the same way, so C:\a\b\file.txt gives C:\a.
                return Result.Ok(Path.GetFullPath(Path.Combine(path, "..", "..")));
            }
            catch (Exception x)
            {
                return Result.Fail<string>($"GetGrandParentPath {x.Message}");
            }
        } // GetGrandParentPath

        public static Result<string[]> ReadAllLines(string filename)
        {
            try
            {
                return Result.Ok(FileEx.ReadAllLines(filename));
            }
            catch (Exception)
            {
                // Any exception becomes a failure that names only the file; the exception text is
                // dropped.
                return Result.Fail<string[]>($"ReadAllLines({filename})");
            }
        } // ReadAllLines

        public static Result WriteAllText(string path, string text)
        {
            try
            {
                // A failure comes back as a Result naming only the path, without the exception
                // text.
                FileEx.WriteAllText(path, text);
                return Result.Ok();
            }
            catch (Exception)
            {
                return Result.Fail($"WriteAllText({path})");
            }
        } // WriteAllText

        public static Result SetFileAttrs(string filename, List<string> attrNames)
        {
            try
            {
                FileAttributes attrib = FileEx.GetAttributes(filename);
                // Attributes are only added by OR and never cleared. Names match
                // case-insensitively, so a list of hidden and ReadOnly adds both flags to the
                // current ones. An unknown name returns before SetAttributes, so nothing is
                // written.
                foreach (var name in attrNames)
                {
                    if (Enum.TryParse<FileAttributes>(name, ignoreCase: true, out var parsedAttr))
                        attrib |= parsedAttr;
                    else return Result.Fail($"SetFileAttrs ne znam atribut {name}");
                }
                
                // An empty list writes the current attributes back unchanged.
                FileEx.SetAttributes(filename, attrib);
                return Result.Ok();
            }
            catch (Exception)
            {
                // A missing file or a null list ends up here as a generic failure naming the file.
                return Result.Fail($"SetFileAttrs({filename})");
            }
        } // SetFileAttrs
    } // FileSystemWrapper
} // Pelneto.FileSystem
