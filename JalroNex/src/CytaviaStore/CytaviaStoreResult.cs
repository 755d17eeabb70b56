/*
 * Holds and validates one store answer for the project, technology and local version given at
 * construction. Parse calls UnpackAnswer to deserialize the JSON, then checks the timestamp and
 * that packet, build and client_version echo the constructor values. Each failed check goes
 * through ExitOnCytaviaStoreAnswerParserError, which sets ExitStatus and ErrorMessage and logs.
 * Parse, the error helper and CreateFromException change this instance and return it, so callers
 * read the outcome from ExitStatus and ErrorMessage.
 */
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.Log;
using Newtonsoft.Json;
using System;
// ReSharper disable InconsistentNaming

namespace JalroNex.CytaviaStore
{
    // unpack one packet undate data
    public class CytaviaStoreResult : ICytaviaStoreResult
    {
        protected ILogger Logger { get; }

        public string ProtocolVersion { get; protected set; }
        public CytaviaExitStatus ExitStatus { get; protected set; }
        /// <summary>
        /// Parse overwrites this with the answer's error field, which may be null.
        /// </summary>
        public string ErrorMessage { get; protected set; } = string.Empty;

        public DateTimeOffset AnswerTs { get; protected set; }

        public string ProjectName { get; }
        public string CurrentVersion { get; }
        public string TechnologyName { get; }

        /// <summary>
        /// ExitStatus starts at Success, so an untouched result reports success.
        /// </summary>
        public CytaviaStoreResult(ILogger logger, string projectName, string currentVersion, string technologyName, string protocolVersion = ConfigConvention.ProtocolVersion7)
        {
            Logger = logger;
            ProjectName = projectName;
            CurrentVersion = currentVersion;
            TechnologyName = technologyName;

            ProtocolVersion = protocolVersion;
            ExitStatus = CytaviaExitStatus.Success;
        }

        /// <summary>
        /// Blank input yields UPDATE_TIMEOUT, and an answer with no error but a blank packet,
        /// build, client_version or ts yields UPDATE_INVALID_ANSWER. Both return a replacement DTO
        /// whose only content is an error text.
        /// </summary>
        internal CytaviaStoreAnswerBaseDTO UnpackAnswer(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                ExitStatus = CytaviaExitStatus.UPDATE_TIMEOUT;
                return new CytaviaStoreAnswerBaseDTO {error = "CytaviaStore ne odgovora"}; // timeout
            }
            try
            {
                // The JSON text "null" deserializes to null, so reading dto.error throws and the
                // catch reports UPDATE_INVALID_ANSWER.
                var dto = JsonConvert.DeserializeObject<CytaviaStoreAnswerBaseDTO>(json);
                if (string.IsNullOrWhiteSpace(dto.error)) // if error, we return dto with error as result
                {
                    if (string.IsNullOrWhiteSpace(dto.packet) || string.IsNullOrWhiteSpace(dto.build) || string.IsNullOrWhiteSpace(dto.client_version) || string.IsNullOrWhiteSpace(dto.ts))
                    {
                        ExitStatus = CytaviaExitStatus.UPDATE_INVALID_ANSWER;
                        return new CytaviaStoreAnswerBaseDTO {error = "CytaviaStore neispravan odgovor"};
                    }
                }
                return dto;
            }
            catch (Exception e)
            {
                ExitStatus = CytaviaExitStatus.UPDATE_INVALID_ANSWER;
                Logger.LogException("json=" + json, e);
                return new CytaviaStoreAnswerBaseDTO {error = "CytaviaStore neispravan odgovor"};
            }
        }

        // parse data
        public ICytaviaStoreResult Parse(string jsonGetVersionResult)
        {
            var methodName = "CytaviaStoreResultParse";
            var packageDataDto = UnpackAnswer(jsonGetVersionResult);

            ErrorMessage = packageDataDto.error;
            
            if (!string.IsNullOrWhiteSpace(ErrorMessage))
            {
                // The default status is passed here, so a TIMEOUT or INVALID_ANSWER set by
                // UnpackAnswer ends up as UPDATE_UNEXPECTED_ANSWER.
                return ExitOnCytaviaStoreAnswerParserError(ErrorMessage, CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            // sad validacija da je sve ok od aplistore....
            var errorMessagePrefix = methodName + " CytaviaStore odgovor za " + ProjectName + "." + TechnologyName + " (lokalna verzija=" + CurrentVersion + ")";

            AnswerTs = ParseDateTimeOffset(packageDataDto.ts);
            if (!string.IsNullOrWhiteSpace(ErrorMessage))
            {
                return ExitOnCytaviaStoreAnswerParserError(ErrorMessage, CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            // MinValue is the sentinel for a blank or unreadable timestamp.
            if (AnswerTs == DateTimeOffset.MinValue)
            {
                return ExitOnCytaviaStoreAnswerParserError(errorMessagePrefix + ": format ts " + packageDataDto.ts + ".", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            // The comparisons are exact and ordinal, and the first mismatch is reported; for
            // example, project "Abc" against packet "abc" fails here.
            if (ProjectName != packageDataDto.packet)
            {
                return ExitOnCytaviaStoreAnswerParserError(errorMessagePrefix + ": krivo ime projekta " + packageDataDto.packet + ".", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            if (TechnologyName != packageDataDto.build)
            {
                return ExitOnCytaviaStoreAnswerParserError(errorMessagePrefix + ": krivi TechnologyName " + packageDataDto.build + ".", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            if (CurrentVersion != packageDataDto.client_version)
            {
                return ExitOnCytaviaStoreAnswerParserError(errorMessagePrefix + ": kriva klijent verzija " + packageDataDto.client_version + ".", CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER);
            }

            Logger.LogInfo("Poslan info o instalaciji " + ProjectName + "." + TechnologyName + ": verzija " + CurrentVersion);

            // komunikacija je ok
            return this;
        }

        /// <summary>
        /// ExitStatus and ErrorMessage are both overwritten, the message is logged, and the same
        /// instance is returned.
        /// </summary>
        internal ICytaviaStoreResult ExitOnCytaviaStoreAnswerParserError(string msg, CytaviaExitStatus exitStatus = CytaviaExitStatus.UPDATE_UNEXPECTED_ANSWER)
        {
            ExitStatus = exitStatus;
            ErrorMessage = msg;
            Logger.LogError(msg);

            return this;
        }

        public ICytaviaStoreResult CreateFromException(Exception e, CytaviaExitStatus errorResult)
        {
            e.CheckNotNull(nameof(e));

            ExitStatus = errorResult;
            ErrorMessage = e.Message;
            // The timestamp is set to the current UTC time so that an exception result still
            // carries one.
            AnswerTs = DateTimeOffset.UtcNow;

            return this;
        }

        protected static DateTimeOffset ParseDateTimeOffset(string ts)
        {
            if (string.IsNullOrWhiteSpace(ts))
            {
                return DateTimeOffset.MinValue;
            }

            // TryParse follows the current culture, and any text it rejects becomes MinValue.
            if (!DateTimeOffset.TryParse(ts, out var tsParsed))
            {
                tsParsed = DateTimeOffset.MinValue;
            }

            return tsParsed;
        }
    }
}
