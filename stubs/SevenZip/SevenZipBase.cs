// A small stand-in for the outside library SevenZipSharp, written from its callers in this repo.
// Instead of loading 7z.dll, it runs the 7z command line program and reads its output.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace SevenZip
{
    /// <summary>Common base of SevenZipCompressor and SevenZipExtractor.</summary>
    public abstract class SevenZipBase
    {
        private static readonly object PathGate = new object();
        private static string _libraryPath;

        internal SevenZipBase()
        {
        }

        /// <summary>
        /// Tells where 7-Zip is. The original takes the path of 7z.dll; this stand-in runs a
        /// program instead, so a path to an existing file that is not a .dll is used as the 7z
        /// program, and anything else (such as the callers' x86\7z.dll or x64\7z.dll) leaves the
        /// choice to the "7z" program found on PATH. The setting is global, as in the original.
        /// </summary>
        public static void SetLibraryPath(string libraryPath)
        {
            lock (PathGate)
            {
                _libraryPath = libraryPath;
            }
        }

        internal static string ToolPath
        {
            get
            {
                string path;
                lock (PathGate)
                {
                    path = _libraryPath;
                }

                if (!string.IsNullOrWhiteSpace(path)
                    && File.Exists(path)
                    && !string.Equals(Path.GetExtension(path), ".dll", StringComparison.OrdinalIgnoreCase))
                {
                    return path;
                }

                return "7z";
            }
        }

        internal sealed class ToolResult
        {
            internal int ExitCode;
            internal string Output;
            internal string Error;

            internal string Describe()
            {
                string text = (Error ?? string.Empty).Trim();
                if (text.Length == 0)
                {
                    text = (Output ?? string.Empty).Trim();
                }

                return "7z exited with code " + ExitCode + (text.Length > 0 ? ": " + text : ".");
            }
        }

        /// <summary>
        /// Runs 7z with the given arguments and waits for it. Standard input is closed at once, so
        /// 7z never waits for an answer (a password prompt then fails instead of hanging).
        /// A 7z program that cannot be started throws InvalidOperationException.
        /// </summary>
        internal static ToolResult RunTool(string workingDirectory, IEnumerable<string> arguments)
        {
            string tool = ResolveTool(ToolPath);
            var commandLine = new List<string>(arguments);
            string directory = workingDirectory ?? Environment.CurrentDirectory;

            // Mono on Unix cannot start a process in a folder whose name holds a backslash, so
            // such a folder is entered by a shell that then runs 7z in its place.
            if (IsUnix && directory.IndexOf('\\') >= 0)
            {
                commandLine.InsertRange(0, new[] { "-c", "cd -- \"$0\" && exec \"$@\"", directory, tool });
                tool = "/bin/sh";
                directory = "/";
            }

            var builder = new StringBuilder();
            foreach (string argument in commandLine)
            {
                if (builder.Length > 0)
                {
                    builder.Append(' ');
                }

                builder.Append(Quote(argument));
            }

            var startInfo = new ProcessStartInfo(tool, builder.ToString())
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8,
                WorkingDirectory = directory,
            };

            Process process;
            try
            {
                process = Process.Start(startInfo);
            }
            catch (Win32Exception e)
            {
                throw new InvalidOperationException(
                    "Cannot run the 7-Zip program '" + tool + "' (on Debian: apt-get install p7zip-full).", e);
            }

            if (process == null)
            {
                throw new InvalidOperationException("Cannot run the 7-Zip program '" + tool + "'.");
            }

            using (process)
            {
                process.StandardInput.Close();
                Task<string> output = Task.Run(() => process.StandardOutput.ReadToEnd());
                Task<string> error = Task.Run(() => process.StandardError.ReadToEnd());
                process.WaitForExit();

                return new ToolResult
                {
                    ExitCode = process.ExitCode,
                    Output = output.Result,
                    Error = error.Result,
                };
            }
        }

        /// <summary>
        /// Finds the program on PATH (trying ".exe" on Windows), so a missing 7-Zip is reported the
        /// same way however it is started.
        /// </summary>
        private static string ResolveTool(string tool)
        {
            if (tool.IndexOf(Path.DirectorySeparatorChar) >= 0 || tool.IndexOf(Path.AltDirectorySeparatorChar) >= 0)
            {
                if (File.Exists(tool))
                {
                    return tool;
                }
            }
            else
            {
                string[] names = IsUnix ? new[] { tool } : new[] { tool + ".exe", tool };
                string path = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
                foreach (string folder in path.Split(Path.PathSeparator))
                {
                    if (folder.Length == 0)
                    {
                        continue;
                    }

                    foreach (string name in names)
                    {
                        string candidate = Path.Combine(folder, name);
                        if (File.Exists(candidate))
                        {
                            return candidate;
                        }
                    }
                }
            }

            throw new InvalidOperationException(
                "Cannot find the 7-Zip program '" + tool + "' (on Debian: apt-get install p7zip-full).");
        }

        private static bool IsUnix =>
            Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX;

        /// <summary>Writes a UTF-8 list file (read by 7z with -scsUTF-8), one name per line.</summary>
        internal static void WriteListFile(string path, IEnumerable<string> names)
        {
            using (var writer = new StreamWriter(path, false, new UTF8Encoding(false)))
            {
                writer.NewLine = "\n";
                foreach (string name in names)
                {
                    writer.WriteLine(name);
                }
            }
        }

        internal static string CreateScratchFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sevenzipsharp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        internal static void DeleteQuietly(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                else if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// Quotes one argument for the command line string of ProcessStartInfo. On Windows that
        /// follows the C runtime rules; Mono on Unix splits the string like a POSIX shell, where a
        /// backslash inside double quotes escapes the next quote or backslash.
        /// </summary>
        private static string Quote(string argument)
        {
            if (argument.Length > 0 && argument.IndexOfAny(new[] { ' ', '\t', '\n', '"', '\\', '\'', '$', '`' }) < 0)
            {
                return argument;
            }

            var builder = new StringBuilder("\"");
            if (IsUnix)
            {
                foreach (char c in argument)
                {
                    if (c == '"' || c == '\\' || c == '$' || c == '`')
                    {
                        builder.Append('\\');
                    }

                    builder.Append(c);
                }
            }
            else
            {
                int backslashes = 0;
                foreach (char c in argument)
                {
                    if (c == '\\')
                    {
                        backslashes++;
                        continue;
                    }

                    if (c == '"')
                    {
                        builder.Append('\\', backslashes * 2 + 1);
                    }
                    else
                    {
                        builder.Append('\\', backslashes);
                    }

                    backslashes = 0;
                    builder.Append(c);
                }

                builder.Append('\\', backslashes * 2);
            }

            return builder.Append('"').ToString();
        }
    }
}
