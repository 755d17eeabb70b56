/*
 * Finds and reads the dl3 secrets file that belongs to a given user id. GetFoldersToSearch builds
 * an ordered folder list from the data folder and the startup path. FindAndReadForUserId walks
 * that list, reads candidates with Dl3SecretsReader and returns the first file whose UserId or
 * CardId equals the id. Earlier folders win, and within a folder, files whose name ends with the
 * id are tried first. GetDefaultFilename builds the name a new file would get.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Pelneto.Core;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Log;
using System.Globalization;

namespace Pelneto.Security.Dl3
{
    public static class Dl3Utils
    {
        /// <summary>
        ///  Pretražuje dl3 datoteke sa potrebnim tajnim podatcima u folderima
        ///     - dataFolder\..\dl3
        ///     - dataFolder\..
        ///     - dataFolder
        ///     - startupPath
        ///     - startup path directory
        ///     - startup path directory directory
        /// </summary>
        /// <param name="userId">Staff card id ili userId</param>
        /// <param name="startupPath">Putanja izvršne datoteke aplikacije</param>
        /// <param name="logger">ILogger</param>
        /// <param name="configFileNamePrefix">Ako je definiran, čitaju se datoteke čiji naziv počinje ovim prefiksom</param>
        /// <param name="dataFolder">Aplikacijski folder s podatcima (AppData)</param>
        /// <param name="fileSuffix">Nastavak naziva dl3 datoteke</param>
        public static Result<Dl3Secrets> FindAndReadForUserId(
                                                              string userId,
                                                              string startupPath,
                                                              ILogger logger,
                                                              string configFileNamePrefix = "",
                                                              string dataFolder = "",
                                                              string fileSuffix = ".dl3")
        {
            var fn = $"{nameof(Dl3Utils)}.{nameof(FindAndReadForUserId)}(userId={userId})";

            var folders = GetFoldersToSearch(startupPath, dataFolder);
            ReadOnlyCollection<FileInfo> dl3Files;

            // With a prefix, every file starting with it is a candidate, and the suffix filter
            // below narrows them. Without a prefix, only files whose names end with userId plus
            // fileSuffix are listed.
            var useConfigFilenamePrefix = string.IsNullOrWhiteSpace(configFileNamePrefix) == false;

            foreach(var folder in folders)
            {
                if(useConfigFilenamePrefix)
                    dl3Files = FsUtil.GetFilesStartingWith(folder, configFileNamePrefix);
                else
                    dl3Files = FsUtil.GetFilesEndingWith(folder, userId + fileSuffix);

                if(dl3Files.Count == 0)
                    continue;

                // Prvo postojeće specifične dl3 datoteke
                var reader = new Dl3SecretsReader(logger);

                // Files whose base name does not end with userId are set aside and tried only
                // after every name-matched file in this folder.
                var filesWithoutUserIdSuffix = new List<FileInfo>();

                foreach(var fileInfo in dl3Files)
                {
                    if(useConfigFilenamePrefix && fileInfo.Name.EndsWith(fileSuffix, StringComparison.Ordinal) == false)
                        continue;

                    // An empty userId passes this check for every name, but no file can then be
                    // returned, because each match below needs a non-blank id equal to userId.
                    if(Path.GetFileNameWithoutExtension(fileInfo.Name).EndsWith(userId, StringComparison.Ordinal) == false)
                    {
                        filesWithoutUserIdSuffix.Add(fileInfo);
                        continue;
                    }

                    try
                    {
                        var rslt = reader.Read(fileInfo.FullName);
                        if(rslt.Success)
                        {
                            var dl3Secrets = rslt.Value;

                            // A version that does not parse stops the whole search with a failure
                            // instead of moving on to the next file.
                            var resVer = CalVer.Create(dl3Secrets.SecretsVersion);
                            if(resVer.Failure)
                            {
                                logger.LogError($"{fn} {fileInfo.FullName} {resVer.Error}");
                                return Result.Fail<Dl3Secrets>(resVer.Error);
                            }

                            // If Major is not a whole number, int.Parse throws and the catch below
                            // moves on to the next file.
                            var major = int.Parse(resVer.Value.Major);

                            // Majors of 4 and above match by UserId and majors of 4 and below by
                            // CardId, so a major of exactly 4 matches on either field, with UserId
                            // checked first.
                            if(major >= 4 && string.IsNullOrWhiteSpace(dl3Secrets.UserId) == false && dl3Secrets.UserId == userId)
                            {
                                logger.LogDebug($"{fn} {fileInfo.FullName} dl3version={resVer.Value} (dl3Secrets.UserId == userId)");
                                return rslt;
                            }

                            if(major <= 4 && string.IsNullOrWhiteSpace(dl3Secrets.CardId) == false && dl3Secrets.CardId == userId)
                            {
                                logger.LogDebug($"{fn} {fileInfo.FullName} dl3version={resVer.Value} (dl3Secrets.CardId == userId)");
                                return rslt;
                            }
                        }
                    }
                    catch(Exception)
                    {
                        // Nije bitno, provjeravaju se ostali dl3 fajlovi
                    }
                }

                // This second pass skips the version check and tries CardId before UserId.
                foreach(var fileInfo in filesWithoutUserIdSuffix)
                {
                    try
                    {
                        var rslt = reader.Read(fileInfo.FullName);
                        if(rslt.Success)
                        {
                            var dl3Secrets = rslt.Value;

                            if(string.IsNullOrWhiteSpace(dl3Secrets.CardId) == false && dl3Secrets.CardId == userId)
                            {
                                logger.LogDebug($"{fn} {fileInfo.FullName} (dl3Secrets.CardId == userId)");
                                return rslt;
                            }

                            if(string.IsNullOrWhiteSpace(dl3Secrets.UserId) == false && dl3Secrets.UserId == userId)
                            {
                                logger.LogDebug($"{fn} {fileInfo.FullName} (dl3Secrets.UserId == userId)");
                                return rslt;
                            }
                        }
                    }
                    catch(ProgramException)
                    {
                        // Ostali dl3 fajlovi ne smetaju čitanju
                    }
                }
            }

            // Reached when no folder yields a match, including when no folder holds any candidate
            // file.
            var msg = $"{fn} ne postoji ispravna dl3 datoteka";
            logger.LogError(msg);
            return Result.Fail<Dl3Secrets>(msg);
        }

        /// <summary>
        /// Sastavlja listu foldera koji se pretražuju u potrazi za dl3 datotekama
        /// </summary>
        private static List<string> GetFoldersToSearch(string startupPath, string dataFolder = "")
        {
            // The order sets priority. For dataFolder C:\A\app\v2 and startup path
            // C:\A\app\v2\bin, the list is C:\A\app\dl3, C:\A\app, C:\A\app\v2, C:\A\app\v2\bin,
            // then C:\A\app\v2 and C:\A\app again, because the startup entries are added without a
            // duplicate check.
            var folders = new List<string>();

            if(string.IsNullOrWhiteSpace(dataFolder) == false)
            {
                // c:/user/username/Appdata/roaming/firma/app/v2
                // AppData/firma/app/dl3

                var aux = Path.GetFullPath(Path.Combine(dataFolder, ".."));
                if(string.IsNullOrWhiteSpace(aux) == false)
                {
                    var auxdl3 = Path.Combine(aux, "dl3");
                    folders.Add(auxdl3);
                    folders.Add(aux);
                }

                // dataFolder is skipped only when its exact string already equals one of the two
                // entries above; paths are compared as plain strings.
                if(folders.Contains(dataFolder) == false)
                {
                    folders.Add(dataFolder);
                }
            }

            // AppData/firma/app/v2/<startupPath ili executing asssembly>
            folders.Add(startupPath);

            // AppData/firma/app/v2
            var parentFolder = Path.GetDirectoryName(startupPath);
            // GetDirectoryName gives null for a root path, which ends the climb.
            if(string.IsNullOrWhiteSpace(parentFolder) == false)
            {
                folders.Add(parentFolder);

                // AppData/firma/app
                string parent2 = Path.GetDirectoryName(parentFolder);
                if(string.IsNullOrWhiteSpace(parent2) == false)
                    folders.Add(parent2);
            }

            return folders;
        }

        /// <summary>
        /// Joins the non-blank parts with dots. Server "x.y", user " Abc " and userId "42" give
        /// "x_y.abc.42.dl3": the server's dots become underscores and the user is lowercased with
        /// the current culture. With every part blank, the result is the pattern "*.dl3".
        /// </summary>
        public static string GetDefaultFilename(string server, string user, string userId)
        {
            var ss = new List<string>();

            if(string.IsNullOrWhiteSpace(server) == false)
            {
                var ts = server.Trim().Replace('.', '_');
                ss.Add(ts);
            }

            if(string.IsNullOrWhiteSpace(user) == false)
            {
                ss.Add(user.Trim().ToLower(CultureInfo.CurrentCulture));
            }

            if(string.IsNullOrWhiteSpace(userId) == false)
            {
                ss.Add(userId.Trim());
            }

            if(ss.Count > 0)
                return string.Join(".", ss) + ".dl3";

            return "*.dl3";
        }
    }
}
