/*
 * Extends the program config with service-level settings and builds the service's command line.
 * ParseServiceHashTable runs the program parsing, marks the service as never checked, and reads
 * the check interval (default 30s) and the start requirement. It sets the command to
 * ProgramName.exe, then shapes ProgramArgs by service. Reviewer wraps the existing args as "review
 * ... -m Legion", Print adds only the MQ port, and every other service gets the environment, MQ
 * port, data directory and an optional secrets prefix. Subclasses call this first and append their
 * own switches afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.Ini;

namespace SyreLia.Configuration
{
    public class ServiceConfig : CytaviaProgramConfig, IServiceConfig
    {
        public CytaviaService CytaviaService { get; protected set; }
        public TimeSpan ServiceCheckInterval { get; protected set; }
        public StartRequirementEnum ProgramRequire { get; protected set; }

// directly sets from Manager
        public DateTimeOffset LastServiceCheck { get; set; }
        public CytaviaExitStatus LastServiceStatus { get; set; }
        public int ServiceFailureCounter { get; set; }
        public bool ServiceUserDisabled { get; set; }
        public string RunningVersion { get; set; }

        public ServiceConfig(CytaviaService cytaviaService, string internalProgramName, ConfigurationHelper configurationHelper) : base(internalProgramName, configurationHelper)
        {
            CytaviaService = cytaviaService;
        }

        /// <summary>
        /// Service treba specificirati i svoj podrazumijevani CytaviaService.
        /// </summary>
        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        public void ParseServiceHashTable(Section section)
        {
            Preconditions.CheckNotNull(section, nameof(section));

            ParseProgramHashTable(section);
            // MinValue marks the service as never checked.
            LastServiceCheck = DateTimeOffset.MinValue;
            ServiceCheckInterval = MyHelper.GetTimeSpan(section.Get ("service_check_interval", ""), "30s");
            ProgramRequire = ConfigurationParser.GetStartRequirement(section.Get ("program_require", ""));
            ProgramCommand = $"{ProgramName}.exe";

            if (CytaviaService == CytaviaService.Reviewer)
            {
                // Existing args sit between "review" and -m, and the early return keeps the
                // environment, port and data-directory switches out.
                ProgramArgs = $"review {ProgramArgs} -m {Legion}";
                return;
            }
            if (CytaviaService == CytaviaService.Print)
            {
                ProgramArgs += $" -a {MqPort}";
                return;
            }
            // Only the first letter of the environment name is used, attached to -e with no space.
            var environmentArgument = RunEnvironment.ToString().Substring(0, 1);
            ProgramArgs += $" -e{environmentArgument} -a {MqPort} -d \"{DataDirectory}\"";
            if (!string.IsNullOrWhiteSpace(SecretsFilePrefix))
            {
                ProgramArgs += $" -c {SecretsFilePrefix}";
            }
        }
    }
}
