/*
 * Builds the whole runtime configuration from an INI reader. BuildConfig parses the manager
 * section first, because the service and update configurations are generated from the manager's
 * StartSequence and UpdateSequence. Each per-item section gets command-line options merged in and
 * then the common section. Jobs come from every [job:...] section. Results are held in
 * SlimLockedProperty wrappers, assigned from plain values, and each build replaces them wholesale.
 * Building the services also refreshes UserCertRequiredBy as a side effect.
 */
using System.Collections.Generic;
using Pelneto.Core;
using Pelneto.Core.Property;
using Pelneto.Ini;

namespace SyreLia.Configuration
{
    public class PlayConfig : IPlayConfig
    {
        /// <summary>
        /// Merged into every section with the priority flag set.
        /// </summary>
        private readonly Section _commandLineOptions;
        private readonly ConfigurationHelper _configurationHelper;
        /// <summary>
        /// Passed to every MergeCommonSection call; it currently names only log_level.
        /// </summary>
        private readonly List<string> _lowerPriorityCommonParams;
        private readonly ISyreLiaContext _context;

        public SlimLockedProperty<Dictionary<CytaviaService, IServiceConfig>> ServicesConfig { get; private set; }
        public SlimLockedProperty<Dictionary<CytaviaUpdatePacket, IUpdateConfig>> UpdaterConfig { get; private set; }
        public SlimLockedProperty<Dictionary<string, IScheduledJobConfig>> ScheduledJobConfig { get; private set; }
        public SlimLockedProperty<IManagerConfig> ManagerConfig { get; private set; }
        public SlimLockedProperty<HashSet<CytaviaService>> UserCertRequiredBy { get; private set; }

        /// <summary>
        /// Until BuildConfig runs, ManagerConfig holds an unparsed ManagerConfig and the
        /// dictionaries are empty.
        /// </summary>
        public PlayConfig(ISyreLiaContext context, Section commandLineOptions, ConfigurationHelper configurationHelper)
        {
            _context = context;
            _commandLineOptions = commandLineOptions;
            _configurationHelper = configurationHelper;

            UserCertRequiredBy = new HashSet<CytaviaService>();

            ServicesConfig = new Dictionary<CytaviaService, IServiceConfig>();
            UpdaterConfig = new Dictionary<CytaviaUpdatePacket, IUpdateConfig>();
            ManagerConfig = new ManagerConfig(_configurationHelper);
            ScheduledJobConfig = new Dictionary<string, IScheduledJobConfig>();

            _lowerPriorityCommonParams = new List<string>
            {
                "log_level",
            };
        }

        public SlimLockedProperty<IPlayConfig> BuildConfig(IIniReader iniReader, string localConfigFullPath = "")
        {
            // A missing [common] or [manager] gives null here. GetSection("") selects the section
            // without a sub-name.
            Section commonSection = iniReader.GetNamedSubSections("common")?.GetSection("");
            Section managerSection = iniReader.GetNamedSubSections("manager")?.GetSection("");

            // Must come first, because the service and update steps read the manager config's
            // sequences.
            ManagerConfig = CreateManagerConfig(managerSection, commonSection, _commandLineOptions, localConfigFullPath);
            IManagerConfig managerConfig = ManagerConfig.SlimLockedValue;

            CompoundSection serviceSections = iniReader.GetNamedSubSections("service");
            ServicesConfig = CreateServicesConfig(serviceSections, managerConfig, commonSection, _commandLineOptions);

            CompoundSection updateSections = iniReader.GetNamedSubSections("update");
            UpdaterConfig = CreateProgramUpdateConfig(updateSections, commonSection, _commandLineOptions);

            CompoundSection scheduledJobSections = iniReader.GetNamedSubSections("job");
            ScheduledJobConfig = CreateScheduledJobConfig(scheduledJobSections, commonSection, _commandLineOptions);

            // The return relies on the same implicit wrapping used for the property assignments.
            return this;
        }

        private Dictionary<CytaviaService, IServiceConfig> CreateServicesConfig(CompoundSection serviceSections, IManagerConfig managerConfig, Section commonSection, Section commandLineOptions)
        {
            var userCertRequiredBy = new HashSet<CytaviaService>();
            var serviceContainer = new Dictionary<CytaviaService, IServiceConfig>();
            // Only services in the start sequence get a configuration. A service without its own
            // section uses [common] merged with command-line options.
            foreach (var service in managerConfig.StartSequence)
            {
                string name = service.ToString();
                Section iniSection = serviceSections?.GetSection(name);
                if (iniSection == null)
                {
                    if (commonSection != null)
                    {
                        iniSection = commonSection.Merge(commandLineOptions, true);
                    }
                    else
                    {
                        iniSection.Merge(commandLineOptions, true);
                    }
                }
                else
                {
                    // For a service's own section, command-line options are merged first and
                    // common keys after.
                    iniSection.Merge(commandLineOptions, true).MergeCommonSection(commonSection, _lowerPriorityCommonParams);
                }

                IServiceConfig serviceConfig = null;
                // Three services get specialised config types. Every other service uses
                // ServiceConfig, which receives both the enum value and its name.
                switch (service)
                {
                    case CytaviaService.TaldaRio:
                        var cezihWsConfig = new CezihWsConfig(_configurationHelper);
                        cezihWsConfig.ParseCezihWsHashTable(iniSection);
                        serviceConfig = cezihWsConfig;
                        break;
                    case CytaviaService.CytaviaPrint:
                        var printConfig = new PrintConfig(_configurationHelper);
                        printConfig.ParsePrintHashTable(iniSection);
                        serviceConfig = printConfig;
                        break;
                    case CytaviaService.SolteVex:
                        var signerConfig = new SignerConfig(_configurationHelper);
                        signerConfig.ParseSignerHashTable(iniSection);
                        serviceConfig = signerConfig;
                        break;
                    default:
                        var startupConfig = new ServiceConfig(service, name, _configurationHelper);
                        startupConfig.ParseServiceHashTable(iniSection);
                        serviceConfig = startupConfig;
                        break;
                }

                if (serviceConfig != null)
                {
                    // Services whose requirements include a user certificate are collected into
                    // UserCertRequiredBy.
                    if (serviceConfig.ProgramRequire.HasFlag(StartRequirementEnum.UserCert))
                        userCertRequiredBy.Add(service);

                    // Assignment by key means a service listed twice keeps only its last parsed
                    // config.
                    serviceContainer[service] = serviceConfig;
                }
            }

            // The set is replaced, not extended, on each build.
            UserCertRequiredBy = userCertRequiredBy;

            return serviceContainer;
        }

        private Dictionary<CytaviaUpdatePacket, IUpdateConfig> CreateProgramUpdateConfig(CompoundSection updateSections,
            Section commonSection, Section commandLineOptions)
        {
            var progConfig = new Dictionary<CytaviaUpdatePacket, IUpdateConfig>();

            // Reads the property set by CreateManagerConfig, so this must run after it in
            // BuildConfig.
            List<CytaviaUpdatePacket> sequence = ManagerConfig.SlimLockedValue.UpdateSequence;
            if (sequence == null)
                return progConfig;

            foreach (var program in sequence)
            {
                string name = program.ToString();
                Section iniSection;
                // With no [update:...] sections at all, every packet uses [common] plus
                // command-line options.
                if (updateSections == null)
                {
                    iniSection = commonSection.Merge(commandLineOptions, true);
                }
                else
                {
                    iniSection = updateSections.GetSection(name);
                    if (iniSection == null)
                    {
                        if (commonSection != null)
                        {
                            iniSection = commonSection.Merge(commandLineOptions, true);
                        }
                        else
                        {
                            iniSection.Merge(commandLineOptions, true);
                        }
                    }
                    else
                    {
                        iniSection.Merge(commandLineOptions, true).MergeCommonSection(commonSection, _lowerPriorityCommonParams);
                    }
                }

                var updateConfig = new UpdateConfig(program, _configurationHelper);
                // Each update config also receives the manager config.
                updateConfig.ParseUpdateHashTable(iniSection, ManagerConfig.SlimLockedValue);
                progConfig[program] = updateConfig;
            }

            return progConfig;
        }

        private SlimLockedProperty<IManagerConfig> CreateManagerConfig(Section managerSection, Section commonSection, Section commandLineOptions, string localConfigFullPath)
        {
            var manConfig = new ManagerConfig(_configurationHelper);

            // Without a [manager] section the config is left unparsed, so its sequences and
            // intervals keep their unset values.
            if (managerSection != null)
            {
                managerSection.Merge(commandLineOptions, true).MergeCommonSection(commonSection, _lowerPriorityCommonParams);
                manConfig.ParseManagerHashTable(managerSection);
            }

            // A blank path leaves LocalConfigFilePath unset on this new object.
            if (!string.IsNullOrWhiteSpace(localConfigFullPath))
                manConfig.LocalConfigFilePath = localConfigFullPath;

            return manConfig;
        }

        private Dictionary<string, IScheduledJobConfig> CreateScheduledJobConfig(CompoundSection scheduledJobSections, Section commonSection, Section commandLineOptions)
        {
            var jobConfig = new Dictionary<string, IScheduledJobConfig>();

            if (scheduledJobSections != null)
            {
                // Every [job:...] section becomes a job, whether or not the name appears in any
                // sequence.
                foreach (string name in scheduledJobSections.SectionNames)
                {
                    Section iniSection = scheduledJobSections.GetSection(name);
                    if (iniSection == null) continue;
                    iniSection.Merge(commandLineOptions, true).MergeCommonSection(commonSection, _lowerPriorityCommonParams);

                    // The bookmark-updater job gets its own config type. Other jobs get
                    // ScheduledJobConfig, which is built with the same CytaviaBookmarkUpdater
                    // packet value.
                    if (name == DefaultConfiguration.CytaviaBookmarkUpdaterJob)
                    {
                        var bookmarkUpdaterConfig = new BookmarkUpdaterConfig(CytaviaUpdatePacket.CytaviaBookmarkUpdater, name, _configurationHelper);
                        bookmarkUpdaterConfig.ParseBookmarkUpdaterConfig(iniSection);
                        jobConfig[name] = bookmarkUpdaterConfig;
                    }
                    else
                    {
                        var scheduledJobConfig = new ScheduledJobConfig(CytaviaUpdatePacket.CytaviaBookmarkUpdater, name, _configurationHelper);
                        scheduledJobConfig.ParseScheduledJobConfig(iniSection);
                        jobConfig[name] = scheduledJobConfig;
                    }
                }
            }

            return jobConfig;
        }
    }
}
