/*
 * Loads the program's INI configuration and turns it into a lock-guarded IPlayConfig. Configure
 * picks the legion's default INI and the local config content, either from the file named by the
 * "local_config_path" CLI option or from the supplied default. It feeds both into the shared
 * IIniReader and then builds. MergeIni adds more INI text into that same reader, and Reconfigure
 * builds a fresh config from the reader's current contents, so both depend on Configure having
 * loaded the reader first.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Pelneto.Core;
using Pelneto.Core.Property;
using Pelneto.FailureHandling;
using Pelneto.Ini;

namespace SyreLia.Configuration
{
    public class PlayConfigurator : IPlayConfigurator
    {
        private readonly Section _cliOptions;
        private readonly Legion _legion;
        private readonly ConfigurationHelper _configurationHelper;
        private readonly IIniReader _iniReader;
        private readonly ISyreLiaContext _context;

        public PlayConfigurator(
            ISyreLiaContext context,
            Legion legion,
            Section cliOptions,
            IIniReader iniReader,
            ConfigurationHelper configurationHelper)
        {
            _context = context;
            _legion = legion;
            _cliOptions = cliOptions;
            _iniReader = iniReader;
            _configurationHelper = configurationHelper;
        }

        public Result MergeIni(string sourceText)
        {
            // Null, empty or whitespace-only text returns a failed Result without touching the
            // reader.
            if (string.IsNullOrWhiteSpace(sourceText))
            {
                return Result.Fail($"{nameof(PlayConfigurator)}.{nameof(MergeIni)} sourceText je prazan");
            }
            var result = _iniReader.MergeIni(sourceText);
            return result;
        }

        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        public SlimLockedProperty<IPlayConfig> Reconfigure()
        {
            return BuildConfig();
        }

        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        public SlimLockedProperty<IPlayConfig> Configure(string defaultLocalConfigContent = "")
        {
            // Only LegionZg gets the Cytavia defaults; every other legion value falls back to the
            // Alaska defaults.
            var defaultConfigIni = _legion == Legion.LegionZg ? DefaultConfiguration.CytaviaLegionConfigIni : DefaultConfiguration.AlaskaLegionConfigIni;
            var localConfigFullPath = _cliOptions.Get("local_config_path", "");
            // A non-blank CLI path wins, and its file contents replace defaultLocalConfigContent
            // entirely; the parameter is used only when no path is given.
            var localConfigDefault = !string.IsNullOrWhiteSpace (localConfigFullPath)
                ? Pelneto.FileSystem.FileEx.ReadAllText (localConfigFullPath)
                : defaultLocalConfigContent;
            
            using (var reader = new StringReader(defaultConfigIni))
            {
                // The legion defaults are the main source, and the local content is supplied under
                // the name "local_config.ini" alongside the resolved path.
                _iniReader.Read(reader, localConfigFullPath, new()
                {
                    ["local_config.ini"] = new StringReader(localConfigDefault)
                });
            }
            return BuildConfig(localConfigFullPath);
        }

        private SlimLockedProperty<IPlayConfig> BuildConfig(string localConfigFullPath = "")
        {
            // Reconfigure passes no path, so the path is re-read from the same CLI option;
            // Configure passes the one it already resolved.
            if (string.IsNullOrWhiteSpace(localConfigFullPath))
            {
                localConfigFullPath = _cliOptions.Get("local_config_path", "");
            }
            // Every build creates a new PlayConfig, so each call returns a separate property
            // rather than updating an earlier one.
            var config = new PlayConfig(_context, _cliOptions, _configurationHelper);
            return config.BuildConfig(_iniReader, localConfigFullPath);
        }
    }
}
