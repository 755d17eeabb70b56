/*
 * Validates the store's reply to a package details request and, when every check passes, fills
 * this object's file name, size, timestamps, hash, new version and package kind from it. Parse
 * first calls UnpackAnswer to turn the JSON into a DTO. It then checks the timestamps, project,
 * technology, client version and required fields one after another, and finally reads the package
 * kind and versions out of the file name itself. Each failure goes through
 * OnPackageDetailsParserError, which records ExitStatus and ErrorMessage in the shared base state
 * and returns this same object, so callers inspect those properties rather than catching
 * exceptions.
 */
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.Http;
// ReSharper disable InconsistentNaming

namespace JalroNex.CytaviaStore
{
    // /packet_details POST result
    public class PackageDetails : CytaviaStoreResult, IPackageDetails
    {
        /// <summary>
        /// Set from the trimmed packet_name; it is also the source of the extension, package kind
        /// and versions that are checked at the end of Parse.
        /// </summary>
        public string FileName { get; private set; }
        public int Size { get; private set; }
        public DateTimeOffset FileTs { get; private set; }
        public string Sha512 { get; private set; }
        /// <summary>
        /// NewVersion and DiffVersion start empty, so a failed Parse leaves strings rather than
        /// null unless the DTO value itself was missing.
        /// </summary>
        public string NewVersion { get; private set; } = string.Empty;
        /// <summary>
        /// Holds the whole "new_current" version string, for example 1.2.0_1.1.0, and is set only
        /// for diff packages.
        /// </summary>
        public string DiffVersion { get; private set; } = string.Empty;
        public PackageContent PackageContent { get; private set; }

        /// <summary>
        /// Passes the protocol version constant to the base, which also holds ProjectName,
        /// CurrentVersion and TechnologyName; every check in Parse compares against these.
        /// </summary>
        public PackageDetails(ILogger logger, string projectName, string currentVersion, string technologyName) : base(logger, projectName, currentVersion, technologyName, ConfigConvention.ProtocolVersion7)
        {
        }

        /// <summary>
        /// This hides the base UnpackAnswer with `new`, so which version runs depends on the static
        /// type the call is made through.
        /// </summary>
        public new CytaviaStoreVersionAnswerDTO UnpackAnswer(string json)
        {
            // An empty or whitespace reply is treated as no answer from the store.
            if (string.IsNullOrWhiteSpace(json))
            {
                ExitStatus = CytaviaExitStatus.UPDATE_TIMEOUT;
                return new CytaviaStoreVersionAnswerDTO {error = "CytaviaStore ne odgovora"}; // timeout
            }
            try
            {
                var dto = JsonConvert.DeserializeObject<CytaviaStoreVersionAnswerDTO>(json);
                // When the store sends its own error, the DTO is returned unchanged so Parse can
                // report that text; the four required fields are checked only for a reply without
                // an error.
                if (string.IsNullOrWhiteSpace(dto.error)) // if error, we return dto with error as result
                {
                    if (string.IsNullOrWhiteSpace(dto.packet) || string.IsNullOrWhiteSpace(dto.build) || string.IsNullOrWhiteSpace(dto.client_version) || string.IsNullOrWhiteSpace(dto.ts))
                    {
                        ExitStatus = CytaviaExitStatus.UPDATE_INVALID_ANSWER;
                        return new CytaviaStoreVersionAnswerDTO {error = "CytaviaStore neispravan odgovor"};
                    }
                }
                return dto;
            }
            catch (Exception e)
            {
                // A reply that is the JSON literal null deserializes to null, so reading dto.error
                // throws and this catch reports it as an invalid answer.
                ExitStatus = CytaviaExitStatus.UPDATE_INVALID_ANSWER;
                Logger.LogException("json=" + json, e);
                return new CytaviaStoreVersionAnswerDTO {error = "CytaviaStore neispravan odgovor"};
            }
        }

        // parse data
        public IPackageDetails Parse(string jsonGetVersionResult)
        {
            var methodName = "PackageDetailsParse";

            // UnpackAnswer returns a DTO on every path; each failure comes back as a DTO whose
            // error is set, which the next check turns into a parser error.
            var packageDataDto = UnpackAnswer(jsonGetVersionResult);

            if (!string.IsNullOrWhiteSpace(packageDataDto.error))
            {
                return OnPackageDetailsParserError(packageDataDto.error, CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            // sad validacija da je sve ok od aplistore....
            var errorMessagePrefix = methodName + " CytaviaStore odgovor za " + ProjectName + "." + TechnologyName + " (lokalna verzija=" + CurrentVersion + ")";

            // Both a non-empty ErrorMessage and a MinValue result are treated as failure of the
            // base ParseDateTimeOffset.
            AnswerTs = ParseDateTimeOffset(packageDataDto.ts);
            if (!string.IsNullOrWhiteSpace(ErrorMessage))
            {
                return OnPackageDetailsParserError(ErrorMessage, CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            if (AnswerTs == DateTimeOffset.MinValue)
            {
                return OnPackageDetailsParserError(errorMessagePrefix + ": format ts " + packageDataDto.ts + ". Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            // The reply must echo the exact project, technology and client version this instance
            // was built with; the != comparisons are ordinal and case-sensitive.
            if (ProjectName != packageDataDto.packet)
            {
                return OnPackageDetailsParserError(errorMessagePrefix + ": krivo ime projekta " + packageDataDto.packet + ". Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            if (TechnologyName != packageDataDto.build)
            {
                return OnPackageDetailsParserError(errorMessagePrefix + ": krivi Technology " + packageDataDto.build + ". Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            // Unlike ts, file_date is not required by UnpackAnswer, so its presence is checked
            // here.
            if (string.IsNullOrWhiteSpace(packageDataDto.file_date))
            {
                return OnPackageDetailsParserError(errorMessagePrefix + ": format file_date " + packageDataDto.file_date + ". Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            FileTs = ParseDateTimeOffset(packageDataDto.file_date);
            if (FileTs == DateTimeOffset.MinValue)
            {
                return OnPackageDetailsParserError(errorMessagePrefix + ": format file_date " + packageDataDto.file_date + ". Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            if (CurrentVersion != packageDataDto.client_version)
            {
                return OnPackageDetailsParserError(errorMessagePrefix + ": kriva klijent verzija " + packageDataDto.client_version + ". Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            // check new version is really available
            FileName = packageDataDto.packet_name?.Trim();
            // Each value is assigned to its property before it is checked, so after a later
            // failure the properties keep what was read so far.
            if (string.IsNullOrWhiteSpace(FileName))
            {
                return OnPackageDetailsParserError(errorMessagePrefix + ": nije naveden naziv paketa. Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            NewVersion = packageDataDto.server_version?.Trim();
            // "0.0.0" counts as no version at all.
            if (string.IsNullOrWhiteSpace(NewVersion) || NewVersion == "0.0.0")
            {
                return OnPackageDetailsParserError(errorMessagePrefix + ": nije navedena verzija paketa. Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            // The size is parsed as an int, so packages of 2 GB or more are rejected.
            if (!int.TryParse(packageDataDto.file_size?.Trim(), out var fileSize) || fileSize < 1)
            {
                // A size of zero, a negative value or non-numeric text all end here.
                return OnPackageDetailsParserError(errorMessagePrefix + ": veličina paketa nije korektna " + packageDataDto.file_size + ". Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }
            Size = fileSize;

            Sha512 = packageDataDto.sha512?.Trim();
            if (string.IsNullOrWhiteSpace(Sha512))
            {
                return OnPackageDetailsParserError(errorMessagePrefix + ": nije naveden hash sha512. Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            // If the name has no extension, GetExtension returns an empty string and ext stays
            // empty.
            var ext = Path.GetExtension(FileName).TrimStart('.');
            // apf
            if (ext != "apf")
            {
                return OnPackageDetailsParserError(errorMessagePrefix + ": kriva ekstenzija projekta " + ext + ". Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            // Worked example with ProjectName Proj and TechnologyName Tech: for
            // Proj.Tech.1.2.0_1.1.0.diff.apf, name becomes Proj.Tech.1.2.0_1.1.0.diff and method
            // becomes diff. Each step removes only the last dot segment, so the dots inside the
            // version survive.
            var name = Path.GetFileNameWithoutExtension(FileName);
            var method = Path.GetExtension(name).TrimStart('.');

            // Parsing ignores case, so DIFF or Full also match the enum members.
            if (!Enum.TryParse(method, true, out PackageContent packageContent))
            {
                return OnPackageDetailsParserError(errorMessagePrefix + ": krivo naveden metod " + method + ". Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            PackageContent = packageContent;
            // Continuing the example, name is now Proj.Tech.1.2.0_1.1.0.
            name = Path.GetFileNameWithoutExtension(name);

            // Only a prefix is compared, so a project name that starts with ProjectName also
            // passes; the "+ 1" below then skips the separating dot.
            if (!name.StartsWith(ProjectName, StringComparison.InvariantCulture))
            {
                return OnPackageDetailsParserError(errorMessagePrefix + ": datoteka nije za " + ProjectName + ". Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            // For the example, skipping Proj and one separator leaves Tech.1.2.0_1.1.0; a name no
            // longer than ProjectName leaves an empty string.
            name = name.Length > ProjectName.Length ? name.Substring(ProjectName.Length + 1) : string.Empty;
            // The technology segment is optional in the file name and is skipped only when
            // present.
            if (name.StartsWith(TechnologyName, StringComparison.InvariantCulture))
            {
                // Skipping Tech and its dot leaves 1.2.0_1.1.0, the version part.
                name = name.Length > TechnologyName.Length ? name.Substring(TechnologyName.Length + 1) : string.Empty;
            }
           
            var versionString = name;
            // A full package returns here, so ErrorMessage is not cleared and the log line below
            // is skipped for full packages.
            if (PackageContent == PackageContent.full)
            {
                // For a full package the whole remainder must equal server_version; for example
                // Proj.Tech.1.2.0.full.apf needs NewVersion 1.2.0.
                if (versionString != NewVersion)
                {
                    return OnPackageDetailsParserError(errorMessagePrefix + ": krivo navedena full verzija " + versionString + " u nazivu paketa " + name + ". Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
                }
                return this;
            }
            else if (PackageContent == PackageContent.diff)
            {
                // provjera diff verzije        
                var versions = versionString.Split('_');
                // A diff name carries the target and source versions joined by one underscore, so
                // 1.2.0_1.1.0 splits into exactly two parts; no underscore or several underscores
                // fail.
                if (versions.Length != 2)
                {
                    return OnPackageDetailsParserError(errorMessagePrefix + ": krivo navedena diff verzija " + versionString + ". Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
                }
                var diffVersion = versions[0];

                // The second part must be the version installed here, and the first must be the
                // version the store offers.
                if (versions[1] != CurrentVersion)
                {
                    return OnPackageDetailsParserError(errorMessagePrefix + ": krivo navedena client_version u " + FileName + " (expected " + CurrentVersion + "). Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
                }

                if (diffVersion != NewVersion)
                {
                    return OnPackageDetailsParserError(errorMessagePrefix + ": krivo navedena server_version u " + FileName + " (expected " + NewVersion + "). Prekidam instalaciju !", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
                }

                DiffVersion = versionString;
            }

            // Only a diff, or a parsed kind that is neither full nor diff, reaches this point;
            // clearing the error text marks the parse as successful.
            ErrorMessage = string.Empty;

            Logger.LogInfo("Nova verzija za " + ProjectName + "." + TechnologyName + ": stara verzija " + CurrentVersion + ", nova verzija " + NewVersion);
            return this;
        }

        /// <summary>
        /// Central failure path: it sets ExitStatus and ErrorMessage, logs the message, and returns
        /// this, so every Parse branch can return its call directly.
        /// </summary>
        internal IPackageDetails OnPackageDetailsParserError(string msg, CytaviaExitStatus exitStatus = CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER)
        {
            // A store error starting with "Nema paketa" is mapped to "no new update" instead of a
            // failure.
            ExitStatus = msg.StartsWith("Nema paketa", StringComparison.InvariantCulture) ? CytaviaExitStatus.UPDATE_NO_NEW_UPDATE_AVAILABLE : exitStatus;
            ErrorMessage = msg;
            Logger.LogError(msg);

            return this;
        }
    }
}
